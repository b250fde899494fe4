/*
 * A panel control for sub-panels. It turns off vertical centering of its controls and overrides
 * LayoutControls with an empty body, so the base layout step is not invoked.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using static ElriLio.UIControls.NSViewExtensions;
using CoreGraphics;

namespace Mac.Common.Dock.Properties
{
    public class PanelSubPanelControl : PanelControl
    {
        public PanelSubPanelControl(PanelControl.IPanelControlSettings pSettings)
            : base(pSettings)
        {
            this.VerticallyCenterControls = false;
        }

        public override void LayoutControls()
        {
        }
    }
}
