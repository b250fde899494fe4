/*
 * Draws each properties row the way its base row view does, then strokes a one-point light grey
 * line across the row's full width at y zero.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common.Dock.Properties {
    public class PropertiesRowView : EmptySelectionRowView {
        public PropertiesRowView() {
        }

        public override void DrawRect(CGRect dirtyRect) {
            // The base drawing runs first so the separator line is painted on top of it.
            base.DrawRect(dirtyRect);

            var context = NSGraphicsContext.CurrentContext.GraphicsPort;
            context.SetStrokeColor(Constants.LIGHTEST_GREY.CGColor);
            context.SetLineWidth(1);
            context.MoveTo(0, 0);
            context.AddLineToPoint(Frame.Width, 0);
            context.StrokePath();
        }
    }
}
