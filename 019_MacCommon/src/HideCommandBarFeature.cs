/*
 * Toggles the collapsed state of the application's button bar. Selected reads the bar's state
 * directly each time, so no separate flag can drift from it.
 */
using System;
using PlatformCommon;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
    public class HideCommandBarFeature : Feature
    {
        #region Constructors
        public HideCommandBarFeature() : base("HideCommandBar", string.Empty, Mirilix.Apple.Resources.Resources.StrHideCommandBar)
        {
        }
        #endregion
        #region User.Feature Methods
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // Collapses or expands the bar, whichever is the opposite of its current state.
            AApplicationMac.Core.BarManager.ButtonBar.ToggleCollapsed();
        }
        #endregion
        #region Properties
        public override bool Selected
        {
            get { return AApplicationMac.Core.BarManager.ButtonBar.Collapsed; }
        }
        #endregion
    }
}
