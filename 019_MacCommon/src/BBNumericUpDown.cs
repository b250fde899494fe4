/*
 * Combines a numeric text field and a stepper side by side in one view. Clicking the stepper
 * copies its value into the text field and then runs StepperActivatedAction. SetValue writes both
 * controls, while GetValue reads only the text field and clamps it to the stepper's Min and Max. A
 * nested delegate forwards the text field's begin, change and end-of-editing notifications to its
 * actions, and Escape also runs the completion action.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
	public class BBNumericUpDown : NSView
	{
		#region Constructors-Dispose

		private const int StepperWidth = 15;

		public BBNumericUpDown (CGRect pFrame) : base(pFrame)
		{
			// The stepper takes the rightmost 15 points and the text field takes the rest, so a
			// 200-point frame gives 185 and 15; the constraints below restate these widths.
			Stepper = new NSStepper (new CGRect (pFrame.Width - StepperWidth, 0, StepperWidth, pFrame.Height));
			TextField = new NumericTextField (new CGRect (0, 0, pFrame.Width - Stepper.Frame.Width, pFrame.Height));

			Stepper.Increment = 1;

			Stepper.Activated += StepperActivated;
			// Bounds start at the full double range, so GetValue clamps nothing until Min or Max
			// is set. With ValueWraps off, the stepper stops at a bound instead of jumping to the
			// other one.
			Stepper.MinValue = Double.MinValue;
			Stepper.MaxValue = Double.MaxValue;
			Stepper.ValueWraps = false;

			AddSubview (TextField);
			AddSubview (Stepper);

			// Turning off autoresizing masks lets the visual-format and centre-Y constraints added
			// below position both subviews.
			Stepper.TranslatesAutoresizingMaskIntoConstraints = false;
			TextField.TranslatesAutoresizingMaskIntoConstraints = false;

			NSMutableDictionary lDict = NSMutableDictionary.FromObjectsAndKeys (new NSView[]{ TextField, Stepper }, new NSString[]{ new NSString ("TextField"), new NSString ("Stepper") });

			// Pins the text field to the leading edge and puts the stepper right after it, both
			// with fixed widths, e.g. "|[TextField(==185)][Stepper(==15)]" for a 200-point frame.
			String lConstraintString = String.Format ("|[TextField(=={0})][Stepper(=={1})]", pFrame.Width - StepperWidth, StepperWidth);

			var lConstraints = NSLayoutConstraint.FromVisualFormat (lConstraintString, 0, null, lDict);

			AddConstraints (lConstraints);

			var lCenterY = NSLayoutConstraint.Create (TextField, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1.0f, 0f);

			var lStepperCenterY = NSLayoutConstraint.Create (Stepper, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1.0f, 0f);

			AddConstraints (new NSLayoutConstraint[]{ lCenterY, lStepperCenterY });
		}

		/// <summary>
		/// For panes that place it by constraints: the frame matches the 200-point width the preference
		/// panes give it and the 20-point height the other callers use.
		/// </summary>
		public BBNumericUpDown () : this (new CGRect (0, 0, 200, 20))
		{
		}

		#endregion

		public NumericTextField TextField{ get; private set; }

		/// <summary>
		/// Runs on each edit of the text, before editing ends.
		/// </summary>
		public Action TextFieldChangedAction { get { return TextField.ChangedAction; } set { TextField.ChangedAction = value; } }

		public NSStepper Stepper{ get; private set; }

		public Action StepperActivatedAction{ get; set; }

		/// <summary>
		/// Write-only: enables or disables both subviews together.
		/// </summary>
		public bool Enabled
		{
			set 
			{
				TextField.Enabled = value;
				Stepper.Enabled = value;
			}
		}

		#region Event Handlers

		protected virtual void StepperActivated(object sender, EventArgs e)
		{
			// The text field is updated before the callback, so StepperActivatedAction sees the
			// new value through GetValue.
			TextField.DoubleValue = Stepper.DoubleValue;

			if (StepperActivatedAction != null) {
				StepperActivatedAction ();
			}
		}

		#endregion

		#region Class Members

		public double Max { get { return Stepper.MaxValue; } set { Stepper.MaxValue = value; } }

		public double Min { get { return Stepper.MinValue; } set { Stepper.MinValue = value; } }

		public void SetValue(double pValue)
		{
			TextField.DoubleValue = pValue;
			Stepper.DoubleValue = pValue;
		}

		public double GetValue()
		{
			// Min is checked after Max, so if Min exceeds Max the result is Min; with Min 0, Max
			// 10 and a text value of 12, the result is 10.
			double lValue = TextField.DoubleValue;

			if(lValue > Max)
			{
				lValue = Max;
			}

			if(lValue < Min)
			{
				lValue = Min;
			}

			return lValue;
		}

		public void SetCompletionAction(Action pAction)
		{
			TextField.CompletionAction = pAction;
		}

		#endregion

		#region Custom Numeric Text Field
		public class NumericTextField : NSTextField
		{
			public NumericTextField (CGRect pFrame) : base(pFrame)
			{
				WeakDelegate = new NumericTextDelegate (this);
			}

			public Action CompletionAction {get;set;}

			public Action ChangedAction{ get; set; }

			public Action EditingBeganAction{ get; set; }

			public void DoEditingBegan()
			{
				if(EditingBeganAction != null)
				{
					EditingBeganAction ();
				}
			}

			public void DoCompletionAction()
			{
				if (CompletionAction != null) {
					CompletionAction ();
				}
			}

			/// <summary>
			/// Escape (cancelOperation:) runs the same completion action as a normal end of
			/// editing.
			/// </summary>
			[Export ("cancelOperation:")]
			public void CancelOperation (NSObject pObject)
			{
				DoCompletionAction ();
			}
		}

		private class NumericTextDelegate : NSTextFieldDelegate
		{
			private NumericTextField m_oTextField;

			public NumericTextDelegate(NumericTextField pTextField)
			{
				m_oTextField = pTextField;
			}

			public override void EditingEnded (NSNotification notification)
			{
				m_oTextField.DoCompletionAction ();
			}

			public override void Changed (NSNotification notification)
			{
				if (m_oTextField.ChangedAction != null) {
					m_oTextField.ChangedAction ();
				}
			}

			public override void EditingBegan (NSNotification notification)
			{
				m_oTextField.DoEditingBegan ();
			}
		}

		#endregion
	}
}
