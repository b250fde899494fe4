/*
 * Draws a small white triangle marking where a dragged tab would be dropped among tabs of equal
 * width. Its position along the edge is DraggingIndex times TabWidth. An index of -1 draws
 * nothing.
 */
using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using CoreGraphics;

namespace Mac.Common
{
    public class HeaderPositionIndicatorView : NSView
    {
        public HeaderPositionIndicatorView(int pTabWidth)
        {
            // -1 means no drag is in progress.
            DraggingIndex = -1;
            TabWidth = pTabWidth;
        }

        public int DraggingIndex { get; set; }
        public TabOrientation Orientation { get; set; }
        public int TabWidth { get; private set; }

        public override void DrawRect(CGRect dirtyRect)
        {
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
            if (DraggingIndex != -1)
            {
                context.SetLineWidth(1);
                context.SetFillColor(NSColor.White.CGColor);
                // For example, index 3 with tabs 80 wide gives an offset of 240.
                var offset = DraggingIndex * TabWidth;

                switch (Orientation)
                {
                    case TabOrientation.Vertical:
                        // Measured down from the top edge, because the view's origin is at the
                        // bottom left. The triangle points right and spans 4 points.
                        context.MoveTo(0, Frame.Height - offset);
                        context.AddLineToPoint(4, Frame.Height - offset - 2);
                        context.AddLineToPoint(0, Frame.Height - offset - 4);
                        break;
                    
                    case TabOrientation.Horizontal:
                        // Sits on the top edge and points down, spanning offset to offset plus 4.
                        context.MoveTo(offset, Frame.Height);
                        context.AddLineToPoint(offset + 2, Frame.Height - 4);
                        context.AddLineToPoint(offset + 4, Frame.Height);
                        break;
                }

                context.FillPath();
            }
        }

        public override NSView HitTest(CGPoint aPoint)
        {
            // always pass the test point up our "responder chain"
            return null;
        }
    }
}
