/*
 * Shows a modal panel for Bates numbering settings: a digit-count stepper, a start-number stepper,
 * and prefix and suffix text fields, each filled from an IBatesNumberProvider when built. On OK
 * the four values are joined into one "#"-separated string for the completion callback and then
 * written back to the provider. The constructor fixes the call order: fields are set first, then
 * the controls are created and added. Layout constraints come next, and they widen the dialog
 * width to fit the measured labels. Only after that is the content size set from that width.
 */
using System;
using System.Linq;
using System.Text;
using CoreGraphics;
using MacUIControls;
using AppKit;
using PlatformCommon;

namespace Mac.Common
{
	public class BatesNumberDialog : BBPanel
	{
		/// <summary>
		/// Not const because SetConstraints raises it to the widest row's needed width; it never
		/// drops below 300. The height stays fixed.
		/// </summary>
		private int DIALOG_WIDTH = 300;
		private int DIALOG_HEIGHT = 190;
		private const int VIEW_HEIGHT = 20;
		private const int SIDE_PADDING = 25;
		private const int INNER_PADDING = 10;
		private const int STEPPER_WIDTH = 100;
		private const int STEPPER_HEIGHT = 23;
		private const int FIELD_WIDTH = 150;

		/// <summary>
		/// Receives the encoded settings string; in this class it is called only from OkPressed.
		/// </summary>
		private Action<string> _completion;
		/// <summary>
		/// Provider must be assigned before InitializeElements, which reads its four values.
		/// SetContentSize must follow SetConstraints so the widened DIALOG_WIDTH is used.
		/// </summary>
		public BatesNumberDialog(string pTitle, IBatesNumberProvider pProvider, Action<string> pCompletion)
            : base(pTitle)
        {
            _completion = pCompletion;
            Provider = pProvider;

            InitializeElements();
            SetConstraints();
            SetContentSize(new CGSize(DIALOG_WIDTH, DIALOG_HEIGHT));
        }

		protected override bool HasCancelButton
		{
			get { return true; }
		}

		/// <summary>
		/// The string is built from the steppers' text field contents, so it carries what the boxes
		/// show. SaveValues instead reads the numeric values through GetValue.
		/// </summary>
		public override void OkPressed()
		{
			// With 4 digits, start 1, prefix "ABC" and an empty suffix, the result is "Bates
			// Number#4#1#ABC#"; prefix and suffix are appended as typed.
			StringBuilder storage = new StringBuilder("Bates Number");
			storage.Append("#" + DigitsStepper.TextField.StringValue);
			storage.Append("#" + StartStepper.TextField.StringValue);
			storage.Append("#" + PrefixField.StringValue);
			storage.Append("#" + SuffixField.StringValue);

            // The callback runs before SaveValues, so at that moment the provider still holds the
            // values it had when the dialog opened.
            _completion(storage.ToString());

            SaveValues();
            base.OkPressed();
		}

		private void SaveValues()
		{
			Provider.BatesDigits = (int)DigitsStepper.GetValue();
			Provider.BatesStart = (int)StartStepper.GetValue();
			Provider.BatesPrefix = PrefixField.StringValue;
			Provider.BatesSuffix = SuffixField.StringValue;
		}

		/// <summary>
		/// Each control opts out of autoresizing-mask translation so that only the constraints from
		/// SetConstraints position it; the rectangles passed here give only an initial size.
		/// </summary>
		private void InitializeElements()
        {
			DigitsLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrNumberOfDigitsColon);
			DigitsLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(DigitsLabel);

			DigitsStepper = new BBNumericUpDown(new CGRect(0, 0, STEPPER_WIDTH, STEPPER_HEIGHT));
			DigitsStepper.TranslatesAutoresizingMaskIntoConstraints = false;
			DigitsStepper.SetValue(Provider.BatesDigits);
			// A digit count below 1 is not offered by the stepper, while the start number below
			// may go down to 0.
			DigitsStepper.Min = 1;
			ContentView.AddSubview(DigitsStepper);

			StartLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrStartNumberColon);
			StartLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(StartLabel);

			StartStepper = new BBNumericUpDown(new CGRect(0, 0, STEPPER_WIDTH, STEPPER_HEIGHT));
			StartStepper.TranslatesAutoresizingMaskIntoConstraints = false;
			StartStepper.SetValue(Provider.BatesStart);
			StartStepper.Min = 0;
			ContentView.AddSubview(StartStepper);

			PrefixLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrPrefixColon);
			PrefixLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(PrefixLabel);

			PrefixField = new NSTextField(new CGRect(0, 0, FIELD_WIDTH, VIEW_HEIGHT));
			PrefixField.TranslatesAutoresizingMaskIntoConstraints = false;
			// The prefix and suffix fields start with the provider's saved strings.
			PrefixField.Cell.StringValue = Provider.BatesPrefix;
			ContentView.AddSubview(PrefixField);

			SuffixLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrSuffixColon);
			SuffixLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(SuffixLabel);

			SuffixField = new NSTextField(new CGRect(0, 0, FIELD_WIDTH, VIEW_HEIGHT));
			SuffixField.TranslatesAutoresizingMaskIntoConstraints = false;
			SuffixField.Cell.StringValue = Provider.BatesSuffix;
			ContentView.AddSubview(SuffixField);
        }

        /// <summary>
        /// Lays out four rows, each with a left-aligned label and a right-aligned control. The
        /// first row sits 20 points from the top and each later row 10 points below the previous
        /// label. DIALOG_WIDTH is kept as the largest of 300 and each row's needed width.
        /// </summary>
        private void SetConstraints()
        {
			var oldWidth = DIALOG_WIDTH;
			// The measured width is rounded up, e.g. 97.3 becomes 98, so the width constraint is
			// never narrower than the text.
			var digitsLabelWidth = (int)Math.Ceiling(TextRenderingUtilities.MeasureText(DigitsLabel.StringValue).Width);

			ConstraintUtilities.SetComponentWidth(ContentView, DigitsLabel, digitsLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, DigitsLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromTop(ContentView, DigitsLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromLeft(ContentView, DigitsLabel, SIDE_PADDING);

			ConstraintUtilities.SetComponentWidth(ContentView, DigitsStepper, STEPPER_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, DigitsStepper, STEPPER_HEIGHT);
			ConstraintUtilities.SetPositionFromTop(ContentView, DigitsStepper, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromRight(ContentView, DigitsStepper, SIDE_PADDING);

			// Example: a 120-point label gives 25 + 120 + 100 + 25 = 270, below 300, so the width
			// stays 300.
			var newWidth = SIDE_PADDING + digitsLabelWidth + STEPPER_WIDTH + SIDE_PADDING;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
			oldWidth = DIALOG_WIDTH;

			var startLabelWidth = (int)Math.Ceiling(TextRenderingUtilities.MeasureText(StartLabel.StringValue).Width);
			ConstraintUtilities.SetComponentWidth(ContentView, StartLabel, startLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, StartLabel, VIEW_HEIGHT);
			// Both the start label and its stepper are positioned relative to DigitsLabel, so rows
			// stack by the 20-point labels, not by the 23-point steppers.
			ConstraintUtilities.SetPositionBelowReference(ContentView, DigitsLabel, StartLabel, INNER_PADDING);
			ConstraintUtilities.SetPositionFromLeft(ContentView, StartLabel, SIDE_PADDING);

			ConstraintUtilities.SetComponentWidth(ContentView, StartStepper, STEPPER_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, StartStepper, STEPPER_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, DigitsLabel, StartStepper, INNER_PADDING);
			ConstraintUtilities.SetPositionFromRight(ContentView, StartStepper, SIDE_PADDING);

			// Unlike the first row, this row and the next two add VIEW_HEIGHT (20) as a gap
			// between label and control; e.g. a 100-point label needs 25 + 100 + 20 + 100 + 25 =
			// 270.
			newWidth = SIDE_PADDING + startLabelWidth + VIEW_HEIGHT + STEPPER_WIDTH + SIDE_PADDING;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
			oldWidth = DIALOG_WIDTH;

			var prefixLabelWidth = (int)Math.Ceiling(TextRenderingUtilities.MeasureText(PrefixLabel.StringValue).Width);
			ConstraintUtilities.SetComponentWidth(ContentView, PrefixLabel, prefixLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, PrefixLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, StartLabel, PrefixLabel, INNER_PADDING);
			ConstraintUtilities.SetPositionFromLeft(ContentView, PrefixLabel, SIDE_PADDING);

			ConstraintUtilities.SetComponentWidth(ContentView, PrefixField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, PrefixField, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, StartLabel, PrefixField, INNER_PADDING);
			ConstraintUtilities.SetPositionFromRight(ContentView, PrefixField, SIDE_PADDING);

			// With the 150-point field, a 90-point prefix label needs 25 + 90 + 20 + 150 + 25 =
			// 310, which widens the dialog to 310.
			newWidth = SIDE_PADDING + prefixLabelWidth + VIEW_HEIGHT + FIELD_WIDTH + SIDE_PADDING;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
			oldWidth = DIALOG_WIDTH;

			var suffixLabelWidth = (int)Math.Ceiling(TextRenderingUtilities.MeasureText(SuffixLabel.StringValue).Width);
			ConstraintUtilities.SetComponentWidth(ContentView, SuffixLabel, suffixLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, SuffixLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, PrefixLabel, SuffixLabel, INNER_PADDING);
			ConstraintUtilities.SetPositionFromLeft(ContentView, SuffixLabel, SIDE_PADDING);

			ConstraintUtilities.SetComponentWidth(ContentView, SuffixField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, SuffixField, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, PrefixLabel, SuffixField, INNER_PADDING);
			ConstraintUtilities.SetPositionFromRight(ContentView, SuffixField, SIDE_PADDING);

			newWidth = SIDE_PADDING + suffixLabelWidth + VIEW_HEIGHT + FIELD_WIDTH + SIDE_PADDING;
			// The value reached here is what the constructor passes to SetContentSize.
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
		}

		/// <summary>
		/// Assigned once in the constructor; InitializeElements reads from it and SaveValues writes
		/// the edited values back to it.
		/// </summary>
		public IBatesNumberProvider Provider
        {
            get;
            private set;
        }

		public BBLabel DigitsLabel
		{
			get;
			private set;
		}

		public BBNumericUpDown DigitsStepper
		{
			get;
			private set;
		}

		public BBLabel StartLabel
		{
			get;
			private set;
		}

		public BBNumericUpDown StartStepper
		{
			get;
			private set;
		}

		public BBLabel PrefixLabel
		{
			get;
			private set;
		}

		public NSTextField PrefixField
		{
			get;
			private set;
		}

		public BBLabel SuffixLabel
		{
			get;
			private set;
		}

		public NSTextField SuffixField
		{
			get;
			private set;
		}
	}
}
