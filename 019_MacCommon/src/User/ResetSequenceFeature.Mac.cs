/*
 * Secondary toolbar command that resets the sequence of the active tool chest item. It is visible
 * whenever an active item has a sequence. It is enabled only when that sequence is also active.
 * Both getters recompute live state each time; their setters only pass values to the base class.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.User
{
  public class ResetSequenceFeature : Feature
  {
    public ResetSequenceFeature() : base("ResetSequence", string.Empty, Resources.StrResetSequence, null, FeatureToolbarType.Secondary)
    {
    }

    protected override void FeatureHandler(object sender, EventArgs e)
    {
      AApplicationMac.Core.ToolChest.ResetSequence();
    }

    public override bool Visible
    {
      get
      {
        var activeToolChestItem = AApplicationMac.Core.ToolChest.ActiveItem;
        return activeToolChestItem != null && activeToolChestItem.Sequence != null;
      }
      set { base.Visible = value; }
    }

    public override bool Enabled
    {
      get
      {
        var activeToolChestItem = AApplicationMac.Core.ToolChest.ActiveItem;
        return activeToolChestItem != null && activeToolChestItem.Sequence != null && activeToolChestItem.Sequence.Active;
      }

      set { base.Enabled = value; }
    }
  }
}
