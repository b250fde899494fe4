/*
 * Lets the user choose a page-number format and a start number. Each format key from
 * HeadersAndFootersUtil.PageNumberFormats is shown in a pop-up through its localized display
 * string. The stepper starts at the provider's saved start number. On OK both values are written
 * to the IPageNumberProvider, and a callback string is built from the format key, with the start
 * number appended only when it differs from 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using MacUIControls;
using PlatformCommon;
using AppKit;


namespace Mac.Common
{
    public class PageNumberDialog : BBPanel
    {
        private int DIALOG_WIDTH = 300;
        private int DIALOG_HEIGHT = 160;
        private const int STEPPER_WIDTH = 100;
        private const int STEPPER_HEIGHT = 23;
        private const int VIEW_HEIGHT = 20;
        private const int INNER_PADDING = 10;
        private const int SIDE_PADDING = 50;
        private const int POPUPBUTTON_WIDTH = 200;
        private readonly List<string> _formats = HeadersAndFootersUtil.PageNumberFormats;
        private readonly Action<string> _completion;
        /// <summary>
        /// Filled in the same order as _formats, so a pop-up index selects both the shown text and
        /// the key.
        /// </summary>
        private List<string> _displayStrings = new List<string>();
        public PageNumberDialog(string pTitle, IPageNumberProvider pProvider, Action<string> pCompletion)
            : base(pTitle)
        {
            _completion = pCompletion;
            Provider = pProvider;

            InitializeElements();
            SetConstraints();
            SetContentSize(new CGSize(DIALOG_WIDTH, DIALOG_HEIGHT));
        }

        /// <summary>
        /// Maps the five known format keys to localized text; any other key yields null.
        /// </summary>
        private string GetDisplayString(string pFormat)
        {
            if (pFormat == "1")
                return Mirilix.Apple.Resources.Resources.StrOne;
            if (pFormat == "1 of n")
                return Mirilix.Apple.Resources.Resources.StrOneOfN;
            if (pFormat == "1/n")
                return Mirilix.Apple.Resources.Resources.StrOneOverN;
            if (pFormat == "Page 1")
                return Mirilix.Apple.Resources.Resources.StrPageOne;
            if (pFormat == "Page 1 of n")
                return Mirilix.Apple.Resources.Resources.StrPageOneOfN;
            else
                return null;
        }

		protected override bool HasCancelButton
		{
			get { return true; }
		}

		public override void OkPressed()
		{
            // The stored and returned value is the format key, not the localized text shown in the
            // pop-up.
            string newNumberFormat = this._formats[(int) PopUpButton.IndexOfSelectedItem];
            Provider.PageNumFormat = newNumberFormat;
            Provider.StartPageNumber = (int) StartNumberStepper.GetValue();

			// Example: format "1 of n" with start 5 gives "1 of n#5"; with start 1 the result is
			// just "1 of n".
			if (StartNumberStepper.GetValue() != 1)
				newNumberFormat += "#" + StartNumberStepper.GetValue();

			_completion(newNumberFormat);
			base.OkPressed();
		}

        private void InitializeElements()
        {
			// select page num format (using popup w/ predefined options - 1, 1 of n, 1/n, page 1 of n, or page 1)
			SelectLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrSelectPageNumberFormatColon);
			SelectLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(SelectLabel);

			foreach (string format in _formats)
			{
				_displayStrings.Add(GetDisplayString(format));
			}

			PopUpButton = new NSPopUpButton();
			PopUpButton.AddItems(_displayStrings.ToArray());
			// IndexOf returns -1 when the saved format is not in the list; the first format is
			// selected in that case.
			var indexToSelect = _formats.IndexOf(Provider.PageNumFormat);
			PopUpButton.SelectItem(Math.Max(indexToSelect, 0));
			PopUpButton.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(PopUpButton);

			StartLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrStartNumberColon);
			StartLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(StartLabel);

			StartNumberStepper = new BBNumericUpDown(new CGRect(0, 0, STEPPER_WIDTH, STEPPER_HEIGHT));
			StartNumberStepper.TranslatesAutoresizingMaskIntoConstraints = false;
			StartNumberStepper.SetValue(Provider.StartPageNumber);
			// A start number of 0 is allowed.
			StartNumberStepper.Min = 0;
			ContentView.AddSubview(StartNumberStepper);
        }

        public IPageNumberProvider Provider
        {
            get;
            private set;
        }

        public NSPopUpButton PopUpButton
        {
            get;
            private set;
        }

        public BBLabel SelectLabel
        {
            get;
            private set;
        }

        public BBLabel StartLabel
        {
            get;
            private set;
        }

        public BBNumericUpDown StartNumberStepper
        {
            get;
            private set;
        }

		/// <summary>
		/// Places the select label 25 points from the left and 20 from the top. The pop-up sits 5
		/// points below it but is indented to 50, and the start row sits 20 points below the
		/// pop-up.
		/// </summary>
		private void SetConstraints()
		{
			var oldWidth = DIALOG_WIDTH;
			var selectLabelWidth = (int)TextRenderingUtilities.MeasureText(SelectLabel.StringValue).Width;

			ConstraintUtilities.SetComponentWidth(ContentView, SelectLabel, selectLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, SelectLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromTop(ContentView, SelectLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromLeft(ContentView, SelectLabel, 25);

			// Only the left padding is counted here; e.g. a 260-point label gives 50 + 260 = 310,
			// which widens the dialog from 300 to 310.
			var newWidth = SIDE_PADDING + selectLabelWidth;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
			oldWidth = DIALOG_WIDTH;

			ConstraintUtilities.SetComponentWidth(ContentView, PopUpButton, POPUPBUTTON_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, PopUpButton, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, SelectLabel, PopUpButton, 5);
			ConstraintUtilities.SetPositionFromLeft(ContentView, PopUpButton, SIDE_PADDING);

			var startLabelWidth = (int)TextRenderingUtilities.MeasureText(StartLabel.StringValue).Width;
			ConstraintUtilities.SetComponentWidth(ContentView, StartLabel, startLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, StartLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, PopUpButton, StartLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromLeft(ContentView, StartLabel, 25);

			ConstraintUtilities.SetComponentWidth(ContentView, StartNumberStepper, STEPPER_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, StartNumberStepper, STEPPER_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, PopUpButton, StartNumberStepper, VIEW_HEIGHT);
			// The stepper is placed relative to the start label with an offset of -INNER_PADDING,
			// not at a fixed distance from the right edge.
			ConstraintUtilities.SetPositionToRightOfReference(ContentView, StartLabel, StartNumberStepper, -INNER_PADDING);

			// Example: a 90-point start label needs 50 + 90 + 100 = 240. This row can widen the
			// dialog only when its sum exceeds the width reached so far, which at minimum means a
			// label over 150 points.
			newWidth = SIDE_PADDING + startLabelWidth + STEPPER_WIDTH;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
		}
    }
}
