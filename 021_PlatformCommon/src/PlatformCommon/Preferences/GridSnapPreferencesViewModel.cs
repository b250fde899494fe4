/*
 * View model for the grid-and-snap preferences panel; it only installs a new
 * GridSnapPreferencesModel and leaves the rest to the generic panel base.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.PDF;
using VeldaTix;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;

namespace PlatformCommon.Preferences
{
  public class GridSnapPreferencesViewModel: PreferencesPanelViewModel<IGridSnapPreferencesModel>, IGridSnapPreferencesViewModel
  {
    public GridSnapPreferencesViewModel()
    {
      Model = new GridSnapPreferencesModel();
    }
  }
}
