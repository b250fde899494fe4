/*
 * Draws a color swatch button. Setting BackgroundColor stores the color and asks for a redraw.
 * DrawRect then fills an inset rectangle with that color and strokes a one-point border around the
 * full frame. The base class is never asked to draw, so the button's own bezel and title never
 * show.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public class ColorPickerButton : NSButton
    {
        private const int COLOR_RECT_INSET = 3;

        private NSColor _backgroundColor;

        public ColorPickerButton ()
        {
            var options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
            // With InVisibleRect the tracking rectangle follows the visible rect, so it does not
            // matter that Bounds is still empty at construction.
            var trackingArea = new NSTrackingArea (Bounds, options, this, new NSDictionary ());
            AddTrackingArea (trackingArea);
        }

        public NSColor BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                this.NeedsDisplay = true;
            }
        }

        public override void DrawRect (CGRect dirtyRect)
        {
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;
            // The swatch is inset on every side. A 20 by 20 frame gives a rectangle at (3, 3)
            // sized 14 by 14, which leaves a gap inside the border.
            CGRect colorFrame = new CGRect (COLOR_RECT_INSET, COLOR_RECT_INSET, Frame.Width - (COLOR_RECT_INSET * 2), Frame.Height - (COLOR_RECT_INSET * 2));
            // With no color set, only the border is drawn.
            if (BackgroundColor != null)
            {
                BackgroundColor.SetFill ();
                context.FillRect (colorFrame);
            }

            DrawBorder (context);
        }

        private void DrawBorder (CGContext context)
        {
            context.SetLineWidth (1.0f);
            context.SetStrokeColor (Constants.JUICY_BLUE.CGColor);
            CGRect borderFrame = new CGRect (0, 0, Frame.Width, Frame.Height);
            context.StrokeRect (borderFrame);
        }
    }
}
