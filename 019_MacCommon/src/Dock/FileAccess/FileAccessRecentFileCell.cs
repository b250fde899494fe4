/*
 * Draws a recent item's name, without its extension, in white text into the region being redrawn.
 */
using Foundation;
using AppKit;
using Mirilix.Foundation.Core.FileAccess;
using SelleTro.Framework;

namespace Mac.Common.Dock.FileAccess
{
	public class FileAccessRecentFileCell : NSView
    {
        public FileAccessRecentFileCell() {
        }

        public IRecentItem Item { get; set; }

        public override void DrawRect(CoreGraphics.CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            // Item must be set before the first redraw, because its name is read on every draw.
            var s = new NSString(Item.NameWithoutExtension);
			var d = new NSMutableDictionary();
			d.Add(NSStringAttributeKey.ForegroundColor, NSColor.White);

		    s.DrawString(dirtyRect, d);
        }
    }
}
