/*
 * Plain settings box for the grid: show and snap flags plus a spacing value, with Title fixed to
 * "Grid" and excluded through Ignore.
 */
using System;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;
using static Mirilix.Framework.Redline;

namespace PlatformCommon.Preferences
{
  public class GridSnapGridBoxModel : IGridSnapGridBoxModel
  {
    public GridSnapGridBoxModel()
    {
      Title = "Grid";
    }

    public Boolean ShowGrid { get; set; }

    public Boolean SnapToGrid { get; set; }

    public Single GridSpacing { get; set; }

    [Ignore]
    public String Title { get; set; }
  }
}
