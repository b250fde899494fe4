/*
 * A numeric up-down for margin values that shows the stepper value as text followed by a unit.
 * Stepper clicks reformat the text and call an optional action. EditingEnded parses typed text
 * back into a value clamped to 0..MaxValue and writes it to the stepper and the text.
 */
using System;
using System.Drawing;

using CoreGraphics;
using AppKit;
using Foundation;

using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;

namespace Mac.Common
{
	public class MarginStepper : BBNumericUpDown
	{
		string _unitString;
		string _format;

		public MarginStepper (RectangleF pRect, double pMaxValue, double pInitialValue, string pFormat, double pIncrement, string pUnit) : base (pRect)
		{
			Stepper.MinValue = 0;
			Stepper.MaxValue = pMaxValue;
			Stepper.Increment = pIncrement;
			_format = pFormat;
			//have to do this because the super call to the constructor automatically sets value to 0, calling StepperActivated
			Stepper.DoubleValue = pInitialValue;

			_unitString = pUnit;

			SetText();
		}

		protected override void StepperActivated(object sender, EventArgs e)
		{
			SetText();
			if(StepperActivatedAction != null)
			{
				StepperActivatedAction();
			}
		}

		public void SetText()
		{
			// For example, 1.5 with format "F2" and unit "in" displays "1.50 in".
			TextField.StringValue = Stepper.DoubleValue.ToString(_format) + " " + _unitString;
		}

		public void EditingEnded(out double pValue)
		{
			double oldValue = Stepper.DoubleValue;
			string enteredValue = TextField.StringValue;

			// A trailing "in" is removed before parsing, so "1.25 in" becomes "1.25 ".
			// double.TryParse accepts the trailing space.
			if (enteredValue.EndsWith("in"))
			{
				enteredValue = enteredValue.Substring(0, enteredValue.Length - 2);
			}

			// Text that cannot be parsed falls back to the stepper's previous value.
			if (!double.TryParse(enteredValue, out pValue))
			{
				pValue = oldValue;
			}

			if(pValue < Stepper.MinValue)
			{
				pValue = 0; 
			}

			if (pValue > Stepper.MaxValue)
			{
				pValue = Stepper.MaxValue;

			}

			// The final text is set by SetText below, which uses _format instead of this integer
			// form.
			TextField.StringValue = ((int)pValue).ToString () + " " + _unitString;
			Stepper.DoubleValue = pValue;
			SetText();
		}
	}
}
