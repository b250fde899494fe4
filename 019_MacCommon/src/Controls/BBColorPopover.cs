/*
 * A popover whose content is a ColorPopoverController, sized 210 by 190 to match the view that
 * controller builds.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common.Controls
{
    /// <summary>
    /// Color popover.
    /// </summary>
    public class BBColorPopover : NSPopover
    {
        public BBColorPopover()
        {
            ContentViewController = new ColorPopoverController ();
			ContentSize = new CGSize (210, 190);
        }

        public ColorPopoverController ColorController 
        {
            get 
            {
                // Yields null if ContentViewController was replaced with another type.
                return ContentViewController as ColorPopoverController;
            }
        }

    }
}
