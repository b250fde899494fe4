/*
 * Offers a fixed list of twelve document field keys in a pop-up, each shown through its localized
 * name, and shows a read-only preview of the selected item's value below it. The preview text
 * comes from the caller's function, called with the key at construction and again each time the
 * pop-up is activated. On OK only the key of the selected item goes to the completion callback.
 * Closing the dialog detaches the pop-up handler.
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
	public class SelectItemToInsertDialog : BBPanel
	{
		private int DIALOG_WIDTH = 400;
		private int DIALOG_HEIGHT = 130;
		private const int SIDE_PADDING = 50;
		private const int VIEW_HEIGHT = 20;
		private const int FIELD_WIDTH = 200;
		private const int POPUPBUTTON_WIDTH = 200;
		/// <summary>
		/// This order fixes the pop-up order, so the selected index is used directly to look up the
		/// key.
		/// </summary>
		private readonly List<string> _formats = new List<string>
		{
			"FileName", "Path", "PageLabel", "Title",
			"Author", "Subject", "Project", "Revisor",
			"Client", "CreationDate", "ModDate", "UserName"
		};
		private List<string> _displayStrings = new List<string>();
		private Action<string> _completion;
		/// <summary>
		/// Takes a field key and returns the text shown in ValueField.
		/// </summary>
		private Func<string, string> _preview;
		public SelectItemToInsertDialog(string pTitle, Func<string, string> pPreview, Action<string> pCompletion)
            : base(pTitle)
        {
            _completion = pCompletion;
			_preview = pPreview;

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
			// Passes the key, e.g. "CreationDate", not the localized text shown in the pop-up.
			string newSelection = _formats[(int)PopUpButton.IndexOfSelectedItem];

			_completion(newSelection);
			base.OkPressed();
		}

		protected override void DialogClosed()
		{
			// Detaches the handler added in InitializeElements, so later activations no longer
			// update ValueField.
			PopUpButton.Activated -= PopUpButton_Activated;
			base.DialogClosed();
		}

		private void InitializeElements()
		{
			InsertLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrItemToInsertColon);
			InsertLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(InsertLabel);

			foreach (string format in _formats)
			{
				_displayStrings.Add(GetDisplayString(format));
			}

			PopUpButton = new NSPopUpButton();
			PopUpButton.AddItems(_displayStrings.ToArray());
			PopUpButton.TranslatesAutoresizingMaskIntoConstraints = false;
			PopUpButton.Activated += PopUpButton_Activated;
			ContentView.AddSubview(PopUpButton);

			ValueLabel = new BBLabel(Mirilix.Apple.Resources.Resources.StrItemValueColon);
			ValueLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview(ValueLabel);

			ValueField = new NSTextField(new CGRect(0, 0, FIELD_WIDTH, VIEW_HEIGHT));
			ValueField.TranslatesAutoresizingMaskIntoConstraints = false;
			// The field only displays the preview; the user cannot type into it.
			ValueField.Editable = false;
			// Reads the pop-up's selection right after its items were added, so the first preview
			// matches the item the pop-up shows initially.
			ValueField.StringValue = _preview(_formats[(int)PopUpButton.IndexOfSelectedItem]);
			ContentView.AddSubview(ValueField);
		}

		public BBLabel InsertLabel
		{
			get;
			private set;
		}

		public NSPopUpButton PopUpButton
		{
			get;
			private set;
		}

		public BBLabel ValueLabel
		{
			get;
			private set;
		}

		public NSTextField ValueField
		{
			get;
			private set;
		}

		/// <summary>
		/// Row one places the label at the left and the pop-up at the right edge, both 20 points
		/// from the top. Row two sits 20 points below the label, with the value field
		/// right-aligned.
		/// </summary>
		private void SetConstraints()
		{
			var oldWidth = DIALOG_WIDTH;
			var insertLabelWidth = (int)Math.Ceiling(TextRenderingUtilities.MeasureText(InsertLabel.StringValue).Width);

			ConstraintUtilities.SetComponentWidth(ContentView, InsertLabel, insertLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, InsertLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromTop(ContentView, InsertLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromLeft(ContentView, InsertLabel, SIDE_PADDING);

			ConstraintUtilities.SetComponentWidth(ContentView, PopUpButton, POPUPBUTTON_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, PopUpButton, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromTop(ContentView, PopUpButton, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromRight(ContentView, PopUpButton, SIDE_PADDING);

			// Example: a 120-point label needs 50 + 120 + 200 + 50 = 420, widening the dialog from
			// 400 to 420.
			var newWidth = SIDE_PADDING + insertLabelWidth + POPUPBUTTON_WIDTH + SIDE_PADDING;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
			oldWidth = DIALOG_WIDTH;

			var valueLabelWidth = (int)Math.Ceiling(TextRenderingUtilities.MeasureText(ValueLabel.StringValue).Width);

			ConstraintUtilities.SetComponentWidth(ContentView, ValueLabel, valueLabelWidth);
			ConstraintUtilities.SetComponentHeight(ContentView, ValueLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, InsertLabel, ValueLabel, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromLeft(ContentView, ValueLabel, SIDE_PADDING);

			ConstraintUtilities.SetComponentWidth(ContentView, ValueField, FIELD_WIDTH);
			ConstraintUtilities.SetComponentHeight(ContentView, ValueField, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionBelowReference(ContentView, InsertLabel, ValueField, VIEW_HEIGHT);
			ConstraintUtilities.SetPositionFromRight(ContentView, ValueField, SIDE_PADDING);

			// This row's needed width uses POPUPBUTTON_WIDTH, which equals FIELD_WIDTH at 200, so
			// it matches the value field's actual width.
			newWidth = SIDE_PADDING + valueLabelWidth + POPUPBUTTON_WIDTH + SIDE_PADDING;
			DIALOG_WIDTH = Math.Max(newWidth, oldWidth);
		}

		private void PopUpButton_Activated(object sender, EventArgs e)
		{
			ValueField.StringValue = _preview(_formats[(int)PopUpButton.IndexOfSelectedItem]);
		}

		/// <summary>
		/// Returns the localized name for each of the twelve keys in _formats, and null for any
		/// other string.
		/// </summary>
		private string GetDisplayString(string pFormatString)
		{
			if (pFormatString == "FileName")
				return Mirilix.Apple.Resources.Resources.StrFileName;
			if (pFormatString == "Path")
				return Mirilix.Apple.Resources.Resources.StrPath;
			if (pFormatString == "PageLabel")
				return Mirilix.Apple.Resources.Resources.StrPageLabel;
			if (pFormatString == "Title")
				return Mirilix.Apple.Resources.Resources.StrTitle;
			if (pFormatString == "Author")
				return Mirilix.Apple.Resources.Resources.StrAuthor;
			if (pFormatString == "Subject")
				return Mirilix.Apple.Resources.Resources.StrSubject;
			if (pFormatString == "Project")
				return Mirilix.Apple.Resources.Resources.StrProject;
			if (pFormatString == "Revisor")
				return Mirilix.Apple.Resources.Resources.StrRevisor;
			if (pFormatString == "Client")
				return Mirilix.Apple.Resources.Resources.StrClient;
			if (pFormatString == "CreationDate")
				return Mirilix.Apple.Resources.Resources.StrCreationDate;
			if (pFormatString == "ModDate")
				return Mirilix.Apple.Resources.Resources.StrModDate;
			if (pFormatString == "UserName")
				return Mirilix.Apple.Resources.Resources.StrUserName;
			else
				return null;
		}
    }
}
