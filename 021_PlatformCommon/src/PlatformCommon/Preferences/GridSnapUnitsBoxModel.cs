/*
 * Settings box holding the units drop-down list, null until assigned, and a Title fixed to "Units"
 * and marked Ignore.
 */
using System;
using SelleTro.Attributes;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;
using static Mirilix.Framework.Redline;

namespace PlatformCommon.Preferences
{
  public class GridSnapUnitsBoxModel : IGridSnapUnitsBoxModel
  {
    public GridSnapUnitsBoxModel()
    {
      Title = "Units";
    }

    public IDropDownList Units { get; set; }

    [Ignore]
    public String Title { get; set; }
  }
}
