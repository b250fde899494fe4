/*
 * Grid-and-snap preferences model grouping three box models, units, grid and snap, each created in
 * the constructor so none starts null.
 */
using Mirilix.PDF.User.Preferences;
using SelleTro.Attributes;

namespace PlatformCommon.Preferences
{
  public class GridSnapPreferencesModel : IGridSnapPreferencesModel
  {
    public GridSnapPreferencesModel()
    {
      Units = new GridSnapUnitsBoxModel();
      Grid = new GridSnapGridBoxModel();
      Snap = new GridSnapSnapBoxModel();
    }

    public IGridSnapUnitsBoxModel Units { get; set; }

    public IGridSnapGridBoxModel Grid { get; set; }

    public IGridSnapSnapBoxModel Snap { get; set; }
  }
}
