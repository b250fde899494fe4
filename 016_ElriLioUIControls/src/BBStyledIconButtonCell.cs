/*
 * A button cell that draws only its image, scaled proportionally. Unless system default styles are
 * on, the image is inset by a padding on every side. It reports real state changes through an
 * internal event that the owning button listens to.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
namespace ElriLio.UIControls
{
    [Register("BBStyledIconButtonCell")]
    public class BBStyledIconButtonCell : NSButtonCell
    {
        internal event EventHandler CellStateChanged;

        protected virtual int IMAGE_PADDING => 2;

        public BBStyledIconButtonCell()
        {
            ImagePosition = NSCellImagePosition.ImageOnly;
            ImageScale = NSImageScale.ProportionallyUpOrDown;
        }

        public override CGRect ImageRectForBounds(CGRect theRect)
        {
            var rect = base.ImageRectForBounds(theRect);

            if (DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                return rect;
            }

            // Example: with padding 2, a base rect of 0,0,21,21 becomes 2,2,17,17, which shrinks
            // each side by the padding.
            rect.X += IMAGE_PADDING;
            rect.Y += IMAGE_PADDING;
            rect.Width -= 2*IMAGE_PADDING;
            rect.Height -= 2*IMAGE_PADDING;

            return rect;
        }

        public override NSCellStateValue State
        {
            get
            {
                return base.State;
            }
            set
            {
                // The event fires only when the value differs, so setting the same state twice
                // raises it once.
                if (base.State != value)
                {
                    base.State = value;
                    CellStateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
