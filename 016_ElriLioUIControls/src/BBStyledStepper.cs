/*
 * A small macOS stepper whose custom cell draws inside a frame trimmed by one point at top and
 * bottom, unless system default styles are on. Init installs the cell, takes the focus ring type
 * from the field style, sets the small control size and applies the Normal state. SetState itself
 * changes nothing.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
namespace ElriLio.UIControls
{
    [Register("BBStyledStepper")]
    public class BBStyledStepper : NSStepper, IStyledView
    {
        public BBStyledStepper() 
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }
        public BBStyledStepper(IntPtr pIntPtr):base(pIntPtr)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }
        [Export("initWithCoder:")]
        public BBStyledStepper(NSCoder pCoder):base(pCoder)
        {
            Init(DefaultStyleSingleton.DefaultStyles.DefaultFieldStyle);
        }

        void Init(IFieldStyle pStepperStyle)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            // Set new cell.
            Cell = new BBStyledStepperCell();

            // Apply the style.
            Style = pStepperStyle;
            // The focus ring type comes from the style object, so the stepper matches the other
            // fields that share that style.
            FocusRingType = pStepperStyle.FocusRingType;

            // Inject small control size in cells.
            ControlSize = NSControlSize.Small;

            // Apply normal state.
            Style.ApplyState(UIStateEnum.Normal, this);
        }

        public IStyle Style {get; set;}

        public NSView View {get{return this;}}

        public void SetState(UIState pState)
        {
        }
    }

    [Register("BBStyledStepperCell")]
    public class BBStyledStepperCell : NSStepperCell
    {
        private const int OFFSET_Y = 1;
        public BBStyledStepperCell()
        {
            Init();
        }
        public BBStyledStepperCell(IntPtr pIntPtr):base(pIntPtr)
        {
            Init();
        }

        private void Init()
        {
        }

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            // Example: a frame of 0,0,19,27 is drawn as 0,1,19,25, shifted one point along Y and
            // shortened by two, so it loses one point at each end.
            if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
            {
                // Adjust the frame for style.
                cellFrame = new CGRect(cellFrame.X, cellFrame.Y + OFFSET_Y, cellFrame.Width, cellFrame.Height - (2 * OFFSET_Y));
            }

            base.DrawWithFrame(cellFrame, inView);
        }
    }
}
