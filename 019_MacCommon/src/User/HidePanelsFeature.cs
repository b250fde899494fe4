/*
 * Toggles whether the dock panels are hidden. Selected mirrors the dock container's PanelsHidden
 * state, so the feature reads as selected while the panels are hidden.
 */
using System;
using PlatformCommon;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    public class HidePanelsFeature : Feature
    {
        public HidePanelsFeature() :
            base("HidePanels", string.Empty, Resources.StrHidePanels, null, FeatureToolbarType.Disabled)
        {
        }

        /// <PDFCanvas Docs="Toggles the display of the Dock Panel." />
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            AApplicationMac.Core.DockContainer.ToggleHidePanels();
        }

        /// <PDFCanvas Docs="Gets whether the feature is selected" />
        public override bool Selected
        {
            get
            {
                return AApplicationMac.Core.DockContainer.PanelsHidden;
            }
        }
    }
}
