/*
 * Binds the Studio preferences panel to IStudioPreferencesModel through the generic panel view
 * model, adding no members.
 */
using Mirilix.Core.Localization;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;

namespace PlatformCommon.Preferences
{
  public class StudioPreferencesViewModel : PreferencesPanelViewModel<IStudioPreferencesModel>,
    IStudioPreferencesViewModel
  {
  }
}
