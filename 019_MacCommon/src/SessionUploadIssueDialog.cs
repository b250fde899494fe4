/*
 * Shows a panel telling the user that a pending action failed to upload, and records which of
 * three responses they picked: Retry, Work Offline or Delete Action. The constructor builds and
 * lays out labels from the pending item's message and upload error, then marks the item as
 * reported. SetupUI and LayoutUI read that flag before it is set. So the first showing of an item
 * gets the first-try text and hides the delete button, while later showings get the second-try
 * text and offer deletion. Each button handler stores its choice in FailedUploadProcessOption and
 * closes the panel, so the caller can read it afterwards.
 */
using System;
using System.Collections.Generic;

using Foundation;
using ObjCRuntime;
using AppKit;

using Mirilix.Core.Localization.Properties;

using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Studio.Client.SDK;
using ElriLio.UIControls;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;

namespace Mac.Common
{
	public class SessionUploadIssueDialog : MacUIControls.BBStyledPanel
	{
		/// <summary>
		/// Supplies Message and UploadError.Message for the labels; its ErrorReportedToUser flag is
		/// both read and set by this panel.
		/// </summary>
		PendingItem _pendingItem;

		BBStyledTextLabel _textLabelProblemTitle;
		BBStyledTextLabel _textLabelAction;
		BBStyledTextLabel _textLabelActionMessage;
		BBStyledTextLabel _textLabelProblem;
		BBStyledTextLabel _textLabelProblemMessage;
		BBStyledTextLabel _textLabelMessage;

		BBStyledButton _buttonDeleteAction;

		public SessionUploadIssueDialog(PendingItem pPendingItem) : base(Resources.StrSessionUploadIssue)
		{
			this._pendingItem = pPendingItem;
			// Default choice, so the property holds Retry if the panel closes without any of the
			// three handlers running.
			this.FailedUploadProcessOption = FailedUploadProcessEnum.Retry;

			this.SetupUI();

			// Set only after SetupUI, so that SetupUI and LayoutUI see the value from before this
			// showing.
			this._pendingItem.ErrorReportedToUser = true;
		}

		/// <summary>
		/// Fixed panel size; Width also drives the label widths computed in LayoutUI.
		/// </summary>
		protected override int  Width
		{
			get
			{
				return 600;
			}
		}

		protected override int Height
		{
			get
			{
				return 300;
			}
		}

		/// <summary>
		/// Both margins are subtracted from Width, so 600 - 30 - 30 gives 540 for full-width
		/// labels.
		/// </summary>
		private int LeftMargin
		{
			get
			{
				return 30;
			}
		}

		private int RightMargin
		{
			get
			{
				return 30;
			}
		}

		protected override bool HasCancelButton
		{
			get
			{
				return true;
			}
		}

		private void SetupUI()
		{
			// The base panel's OK and Cancel buttons are relabelled here; OkPressed and
			// CancelPressed map them to Retry and WorkOffline.
			this.OKButton.Title = Resources.StrRetry;
			this.CancelButton.Title = Resources.StrWorkOffline;

			this._textLabelProblemTitle = new BBStyledTextLabel(Resources.StrThereWasAProblemUploadingAnActionToTheServer);

			this._textLabelAction = new BBStyledTextLabel(Resources.StrActionColon);
			this._textLabelAction.Alignment = NSTextAlignment.Right;

			this._textLabelActionMessage = new BBStyledTextLabel(this._pendingItem.Message);

			this._textLabelProblem = new BBStyledTextLabel(Resources.StrProblemColon);
			this._textLabelProblem.Alignment = NSTextAlignment.Right;

			this._textLabelProblemMessage = new BBStyledTextLabel(this._pendingItem.UploadError.Message);
			// Wrapping lets long error text run over several lines within the fixed width set in
			// LayoutUI.
			this._textLabelProblemMessage.Cell.Wraps = true;

			// Still false on the first showing of an item, because the constructor sets it only
			// after this method returns.
			if (this._pendingItem.ErrorReportedToUser)
			{
				this._textLabelMessage = new BBStyledTextLabel(Resources.StrUploadFailedMessageSecondTry);
			}
			else
			{
				this._textLabelMessage = new BBStyledTextLabel(Resources.StrUploadFailedMessageFirstTry);
			}
			this._textLabelMessage.Cell.Wraps = true;
			this._textLabelMessage.Bordered = true;

			this.ContentView.AddSubview(this._textLabelProblemTitle);
			this.ContentView.AddSubview(this._textLabelAction);
			this.ContentView.AddSubview(this._textLabelActionMessage);
			this.ContentView.AddSubview(this._textLabelProblem);
			this.ContentView.AddSubview(this._textLabelProblemMessage);
			this.ContentView.AddSubview(this._textLabelMessage);

			// The labels must already be subviews of ContentView before LayoutUI adds constraints
			// against it.
			this.LayoutUI();
		}

		protected override List<NSButton> Buttons
		{
			get
			{
				// The delete button is created once and then appended to the list from the base,
				// so it sits alongside OK and Cancel.
				List<NSButton> buttons = base.Buttons;

				if (this._buttonDeleteAction == null)
				{
					this._buttonDeleteAction = new BBStyledButton();
					this._buttonDeleteAction.Title = Resources.StrDeleteAction;
					this._buttonDeleteAction.Target = this;
					// The selector name matches the Export attribute on DeleteAction, so the
					// Objective-C runtime can dispatch the click.
					this._buttonDeleteAction.Action = new Selector("DeleteAction");
				}

				buttons.Add(this._buttonDeleteAction);

				return buttons;
			}
		}

		private void LayoutUI()
		{
			// Used as the width of the right-aligned caption column, which leaves value labels 540
			// - 80 = 460 wide.
			int rowHeight = 80;

			ConstraintUtilities.SetPositionFromTop(this.ContentView, this._textLabelProblemTitle, 30);
			ConstraintUtilities.SetPositionFromLeft(this.ContentView, this._textLabelProblemTitle, this.LeftMargin);
			ConstraintUtilities.SetComponentWidth(this.ContentView, this._textLabelProblemTitle, this.Width - this.LeftMargin - this.RightMargin);

			// The Action caption and its value both sit 30 below the title, forming one row; the
			// Problem row repeats this pattern 20 below the Action caption.
			ConstraintUtilities.SetPositionBelowReference(this.ContentView, this._textLabelProblemTitle, this._textLabelAction, 30);
			ConstraintUtilities.SetPositionFromLeft(this.ContentView, this._textLabelAction, this.LeftMargin);
			ConstraintUtilities.SetComponentWidth(this.ContentView, this._textLabelAction, rowHeight);

			ConstraintUtilities.SetPositionBelowReference(this.ContentView, this._textLabelProblemTitle, this._textLabelActionMessage, 30);
			ConstraintUtilities.SetPositionToRightOfReference(this.ContentView, this._textLabelAction, this._textLabelActionMessage, -10);
			ConstraintUtilities.SetComponentWidth(this.ContentView, this._textLabelActionMessage, this.Width - this.LeftMargin - this.RightMargin - rowHeight);

			ConstraintUtilities.SetPositionBelowReference(this.ContentView, this._textLabelAction, this._textLabelProblem, 20);
			ConstraintUtilities.SetPositionFromLeft(this.ContentView, this._textLabelProblem, this.LeftMargin);
			ConstraintUtilities.SetComponentWidth(this.ContentView, this._textLabelProblem, rowHeight);

			ConstraintUtilities.SetPositionBelowReference(this.ContentView, this._textLabelAction, this._textLabelProblemMessage, 20);
			ConstraintUtilities.SetPositionToRightOfReference(this.ContentView, this._textLabelProblem, this._textLabelProblemMessage, -10);
			ConstraintUtilities.SetComponentWidth(this.ContentView, this._textLabelProblemMessage, this.Width - this.LeftMargin - this.RightMargin - rowHeight);

			ConstraintUtilities.SetPositionBelowReference(this.ContentView, this._textLabelProblemMessage, this._textLabelMessage, 30);
			ConstraintUtilities.SetPositionFromLeft(this.ContentView, this._textLabelMessage, this.LeftMargin);
			ConstraintUtilities.SetComponentWidth(this.ContentView, this._textLabelMessage, this.Width - this.LeftMargin - this.RightMargin);

			// Relies on the Buttons getter having already created _buttonDeleteAction; on a first
			// failure only Retry and Work Offline are offered.
			if (!this._pendingItem.ErrorReportedToUser)
			{
				this._buttonDeleteAction.Hidden = true;
			}
		}

		[Export("DeleteAction")]
		public void DeleteAction()
		{
			this.FailedUploadProcessOption = FailedUploadProcessEnum.Delete;
			this.Close();
		}

		public override void OkPressed()
		{
			this.FailedUploadProcessOption = FailedUploadProcessEnum.Retry;
			this.Close();
		}

		public override void CancelPressed()
		{
			this.FailedUploadProcessOption = FailedUploadProcessEnum.WorkOffline;
			this.Close();
		}

		/// <summary>
		/// The user's choice, to be read by the caller once the panel has closed.
		/// </summary>
		public FailedUploadProcessEnum FailedUploadProcessOption
		{
			get;
			private set;
		}
	}
}
