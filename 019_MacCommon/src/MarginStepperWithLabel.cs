/*
 * A fixed-height row of 23 points pairing a label with a MarginStepper pinned to its right edge.
 * The label is centred vertically using the measured height of the bold system font. The defaults
 * show two decimals in inches, stepping by 0.1.
 */
using System.Drawing;

using CoreGraphics;
using AppKit;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;

using MacUIControls;

namespace Mac.Common
{
	public class MarginStepperWithLabel : NSView
	{
		public MarginStepperWithLabel (string pLabel, double pMax, double pInitial, string pFormat = "F2", double pIncrement = .1, string pUnit = "in", int pStepperLength = 70)
		{
			Height = 23;
			StepperLength = pStepperLength;

			TranslatesAutoresizingMaskIntoConstraints = false;
			Label = new BBLabel(pLabel);
			// The stepper's frame is StepperLength by Height, and the constraints in SetupControls
			// repeat these sizes.
			Stepper = new MarginStepper(new RectangleF (0f, 0f, StepperLength, Height), pMax, pInitial, pFormat, pIncrement, pUnit);

			SetupControls();
		}

		public BBLabel Label { get; set; }
		public MarginStepper Stepper { get; set; }
	 
		public int Height { get; set; }
		public int StepperLength { get; set; }

		public void SetMaxValue(double pMax)
		{
			Stepper.Max = pMax;
			// A redraw is requested so the control reflects the new maximum.
			Stepper.NeedsDisplay = true;
		}

		private void SetupControls()
		{
			Label.TranslatesAutoresizingMaskIntoConstraints = false;
			Stepper.TranslatesAutoresizingMaskIntoConstraints = false;
			// The text field cannot become first responder, so it does not take keyboard focus.
			Stepper.TextField.RefusesFirstResponder = true;

			AddSubview(Label);
			AddSubview(Stepper);

			// Height is measured with the bold system font, not the label's own font. A
			// measurement of 15 gives a top offset of (23 - 15) / 2 + 2 = 6.
			int fontHeight = (int)TextRenderingUtilities.MeasureText(Label.StringValue, NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize)).Height;
			this.SetPositionFromTop(Label, (Height - fontHeight) / 2 + 2);
			this.SetComponentWidth(Stepper, StepperLength);
			this.SetComponentHeight(Stepper, Height);
			this.SetPositionFromRight(Stepper, 0);
		}
	}
}
