/*
 * Draws a dashed rectangle just inside the view's bounds, with a color, line width and dash length
 * that can be changed at run time. Each property setter returns early on an unchanged value and
 * otherwise sets NeedsDisplay, so DrawRect picks up the new value on the next display pass instead
 * of redrawing right away.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace Mac.Common.UI.Common.Controls
{
    /// <summary>
    /// UI Element for drawing a dashed border around a NSView
    /// </summary>
    public class DashedBorderView : NSView
    {
        private NSColor _dashColor = NSColor.Control;
        /// <summary>
        /// Stroke width in points, also used as the inset on every side of the drawn rectangle.
        /// </summary>
        private nfloat _dashWidth = 2.0f;
        private nfloat _dashLength = 8.0f;

        [Export("initWithCoder:")]
        public DashedBorderView(NSCoder coder) : base(coder)
        {
        }

        public DashedBorderView(IntPtr intPtr) : base(intPtr)
        {
        }

        public DashedBorderView()
        {
        }

        /// <summary>
        /// Color of the dashed border.
        /// </summary>
        public virtual NSColor DashColor
        {
            get { return _dashColor; }
            set
            {
                if (_dashColor == value)
                {
                    return;
                }
                _dashColor = value;
                NeedsDisplay = true;
            }
        }

        /// <summary>
        /// Width of the dash.
        /// </summary>
        public virtual nfloat DashWidth
        {
            get { return _dashWidth; }
            set
            {
                if (_dashWidth == value)
                {
                    return;
                }
                _dashWidth = value;
                NeedsDisplay = true;
            }
        }

        /// <summary>
        /// Length of the dash.
        /// </summary>
        public virtual nfloat DashLength
        {
	        get { return _dashLength; }
	        set
	        {
		        if (_dashLength == value)
		        {
			        return;
		        }
		        _dashLength = value;
		        NeedsDisplay = true;
	        }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            var currentContext = NSGraphicsContext.CurrentContext?.CGContext;
            // Without a current Core Graphics context there is nothing to stroke into, so only the
            // base drawing happens.
            if (currentContext == null)
            {
                return;
            }

            currentContext.SetLineWidth(_dashWidth);
            // A single-entry dash array gives equal on and off runs starting at phase 0: with
            // length 8 the line draws 8 points, skips 8, and repeats.
            currentContext.SetLineDash(0, new nfloat[]{_dashLength});
            currentContext.SetStrokeColor(_dashColor.CGColor);
            // The stroke is centered on the path, so insetting by the width keeps it inside the
            // bounds: a 100x50 view with width 2 strokes a 96x46 rectangle whose line spans 1 to 3
            // points in from each edge.
            currentContext.AddRect(Bounds.Inset(_dashWidth, _dashWidth));
            currentContext.StrokePath();
        }
    }
}
