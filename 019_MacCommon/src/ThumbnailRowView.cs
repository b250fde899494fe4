/*
 * Table row view whose empty drawing overrides suppress the standard selection highlight, the
 * separators and the drag-destination feedback.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
    public class ThumbnailRowView : NSTableRowView
    {
        public ThumbnailRowView() : base()
        {

        }

        public override void DrawDraggingDestinationFeedback(CGRect dirtyRect)
        {

        }

        public override void DrawSelection(CGRect dirtyRect)
        {
        }

        public override void DrawSeparator(CGRect dirtyRect)
        {
        }
    }
}
