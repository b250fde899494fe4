using AppKit;

namespace Mac.Common
{
    /// <summary>
    /// This class exists because NSStepper.InitWithFrame is literally nothing. This causes
    /// an error in PerformanceTab.xib. Letting the actual parent initialize fixes it.
    /// </summary>
    public class BBStepper : NSStepper
    {
        /// <summary>
        /// Calls the plain base initializer so the stepper is set up properly when it is loaded
        /// from a xib.
        /// </summary>
        public BBStepper() : base()
        {
        }

        public BBStepper(System.IntPtr handle) : base(handle)
        {
        }
    }

	public class BBStepperCell : NSCell
    {
        public BBStepperCell() : base()
        {
        }

        public override void DrawInteriorWithFrame(CoreGraphics.CGRect cellFrame, AppKit.NSView inView)
        {
            base.DrawInteriorWithFrame (cellFrame, inView);

        }
    }
}
