/*
 * A borderless toggle button that draws its own state. When Toggled it fills its frame with
 * BackgroundColor, light grey by default, then lets the base class draw the image on top. It
 * strokes a one-point border while toggled or while the mouse is over it. Mouse-entered and
 * mouse-exited events from the tracking area set the hover flag and ask for a redraw, and setting
 * Toggled does the same.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MacUIControls;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public class FontStyleButton : NSButton
    {
        private const float TOGGLED_SHADE_VALUE = 200.0f;

        private bool _mouseInside = false;
        private bool _toggled = false;

        public FontStyleButton ()
        {
            var options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect;
            // InVisibleRect makes the tracking area follow the visible rect, so the empty Bounds
            // at construction does not matter.
            var trackingArea = new NSTrackingArea (Bounds, options, this, new NSDictionary ());
            AddTrackingArea (trackingArea);
            // Each component is 200/255, about 0.78.
            BackgroundColor = NSColor.FromDeviceRgba(200f / 255f, 200f / 255f, 200f / 255f, 1);
        }

        public NSColor BackgroundColor
        {
            get;
            set;
        }

        public bool Toggled
        {
            get
            {
                return _toggled;
            }
            set
            {
                _toggled = value;
                this.NeedsDisplay = true;
            }
        }

        public override void DrawRect (CGRect dirtyRect)
        {
            CGContext context = NSGraphicsContext.CurrentContext.GraphicsPort;

            // The fill comes before the base drawing so the button image lands on top of it. The
            // border is drawn last, over both.
            if (_toggled)
            {
                CGRect backgroundFrame = new CGRect (0, 0, Frame.Width, Frame.Height);
                if (BackgroundColor != null)
                {
                    BackgroundColor.SetFill ();
                    context.FillRect (backgroundFrame);
                }
            }

            // Hover and toggled state share the same border look.
            base.DrawRect (dirtyRect);

            if (_mouseInside || _toggled)
            {
                DrawBorder (context);
            }
        }

        public override void MouseEntered (NSEvent pEvent)
        {
            _mouseInside = true;
            this.NeedsDisplay = true;
        }

        public override void MouseExited (NSEvent pEvent)
        {
            _mouseInside = false;
            this.NeedsDisplay = true;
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
