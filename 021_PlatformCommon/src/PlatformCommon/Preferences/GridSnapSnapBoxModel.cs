/*
 * Plain settings box listing the targets snapping may use: content, markup, lines, curves, mid
 * points, end points, intersections and page boundary. The flags only hold what is set on them,
 * and Title is fixed to "Snap" and marked Ignore.
 */
using System;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;
using static Mirilix.Framework.Redline;

namespace PlatformCommon.Preferences
{
  public class GridSnapSnapBoxModel : IGridSnapSnapBoxModel
  {
    public GridSnapSnapBoxModel()
    {
      Title = "Snap";
    }

    public Boolean SnapToContent { get; set; }

    public Boolean SnapToMarkup { get; set; }

    public Boolean SnapToLines { get; set; }

    public Boolean SnapToCurves { get; set; }

    public Boolean SnapToMidPoints { get; set; }

    public Boolean SnapToEndPoints { get; set; }

    public Boolean SnapToIntersections { get; set; }

    public Boolean SnapToPageBoundary { get; set; }

    [Ignore]
    public String Title { get; set; }
  }
}
