/*
 * Supplies a ColorPopoverView, framed at the origin and sized 210 by 190, as the controller's
 * view, and ColorView returns it typed.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common.Controls
{
    public class ColorPopoverController : NSViewController
    {
        public ColorPopoverController()
        {
            View = new ColorPopoverView (new CGRect (0, 0, 210, 190));
        }

        public ColorPopoverView ColorView
        {
            get {
                return View as ColorPopoverView;
            }
        }
    }
}
