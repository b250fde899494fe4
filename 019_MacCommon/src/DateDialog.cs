/*
 * Lets the user pick one date format from HeadersAndFootersUtil.DateFormats in a pop-up list,
 * preselecting the format the IDateProvider currently holds. On OK the chosen format is stored on
 * the provider and passed to the completion callback. Layout widens the dialog to fit the measured
 * label before the content size is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using MacUIControls;
using AppKit;
using PlatformCommon;

namespace Mac.Common
{
    public class DateDialog : BBPanel
    {
        private int DIALOG_WIDTH = 300;
        private int DIALOG_HEIGHT = 130;
        private const int POPUPBUTTON_WIDTH = 200;
        private const int VIEW_HEIGHT = 20;
        private const int INNER_PADDING = 5;
        private const int SIDE_PADDING = 50;
        /// <summary>
        /// The pop-up items are added in this list's order, so an item index maps directly to a
        /// format string here.
        /// </summary>
        private readonly List<string> _formats = HeadersAndFootersUtil.DateFormats;
        private readonly Action<string> _completion;
        public DateDialog(string pTitle, IDateProvider pProvider, Action<string> pCompletion)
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

		public override void OkPressed()
		{
			int selectedIndex = (int)PopUpButton.IndexOfSelectedItem;
			// A negative index, meaning no item is selected, keeps the provider's current format
			// instead of indexing the list.
			string newSelection = selectedIndex >= 0 ? _formats[selectedIndex] : Provider.DateFormat;
			Provider.DateFormat = newSelection;

			_completion(newSelection);
			base.OkPressed();
		}

		private void InitializeElements()
		{
			Label = new BBLabel(Mirilix.Apple.Resources.Resources.StrSelectDateFormatColon);
			Label.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(Label);

			PopUpButton = new NSPopUpButton();
			foreach (string format in _formats)
			{
				PopUpButton.AddItem(format);
			}

			// IndexOf gives -1 when the saved format is not in the list, and that value is passed
			// to SelectItem unchanged.
			var indexToSelect = _formats.IndexOf(Provider.DateFormat);

			PopUpButton.SelectItem(indexToSelect);

			PopUpButton.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(PopUpButton);
		}

		private void SetConstraints()
		{
			var oldWidth = DIALOG_WIDTH;
			// Unlike the Bates and insert-item dialogs, this measured width is truncated, not
			// rounded up.
			var labelWidth = (int)TextRenderingUtilities.MeasureText(Label.StringValue).Width;

			ConstraintUtilities.SetComponentWidth(ContentView, Label, labelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, Label, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromTop(ContentView, Label, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromLeft(ContentView, Label, SIDE_PADDING);

			// Example: a 180-point label gives 50 + 180 + 50 = 280, so the width stays 300; the
			// pop-up's 200 points are not counted.
			var newWidth = SIDE_PADDING + labelWidth + SIDE_PADDING;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);

			ConstraintUtilities.SetComponentWidth(ContentView, PopUpButton, POPUPBUTTON_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, PopUpButton, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, Label, PopUpButton, INNER_PADDING);
			ConstraintUtilities.SetPositionFromLeft(ContentView, PopUpButton, SIDE_PADDING);
		}

        public IDateProvider Provider
        {
            get;
            private set;
        }

        public NSPopUpButton PopUpButton
        {
            get;
            private set;
        }

        public BBLabel Label
        {
            get;
            private set;
        }
    }
}
