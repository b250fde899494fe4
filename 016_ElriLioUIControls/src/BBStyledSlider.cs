/*
 * A macOS slider that, unless system default styles are on, reports widened bounds and draws its
 * bar through a custom cell with an offset frame. Its style is held and applied, but SetState
 * changes nothing.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
namespace ElriLio.UIControls
{
    [Register("BBStyledSlider")]
    public class BBStyledSlider : NSSlider, IStyledView
    {
        private const int X_OFFSET = -1;
        private const int WIDTH_OFFSET = 2;

        public BBStyledSlider()
        {
            Init();
        }

        public BBStyledSlider(IntPtr pIntPtr):base(pIntPtr)
        {
            Init();
        }

        [Export("initWithCoder:")]
        public BBStyledSlider(NSCoder pCoder):base(pCoder)
        {
            Init();
        }

        void Init()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            Style = DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle;
            Style.ApplyState(UIStateEnum.Normal, this);

            // Replace cell.
            Cell = new BBStyledSliderCell();
        }

        public IStyle Style { get; set; }

        public NSView View {get{return this;}}

        public void SetState(UIState pState)
        {
        }

        public override CGRect Bounds
        {
            get
            {
                // Example: base bounds of 0,0,100,21 are reported as -1,0,102,21, which is one
                // point wider on each side; the stored bounds stay unchanged.
                return DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles ? base.Bounds : AdjustBounds(base.Bounds);
            }
            set
            {
                base.Bounds = value;
            }
        }

        CGRect AdjustBounds(CGRect pOriginalBounds)
        {
            pOriginalBounds.X += X_OFFSET;
            pOriginalBounds.Width += WIDTH_OFFSET;
            return pOriginalBounds;
        }
    }

    public class BBStyledSliderCell : NSSliderCell
    {
        private const int Y_OFFSET = 1;
        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                cellFrame = AdjustSliderY(cellFrame);
            }

            base.DrawWithFrame(cellFrame, inView);
        }

        CGRect AdjustSliderY(CGRect aRect)
        {
            // Example: a frame of 0,0,100,20 is drawn as 0,1,100,21, which moves it one point
            // along Y and makes it one point taller.
            aRect.Y += Y_OFFSET;
            aRect.Height += Y_OFFSET;
            return aRect;
        }
    }
}
