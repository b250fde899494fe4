/*
 * Shows a checked-out project's path and a comment box, and offers check-in, undo check-out and
 * update-server-copy actions. Each action copies the comment text into the view model, awaits the
 * matching async command, then closes the dialog. View model property changes flow back into the
 * path field and comment view. DialogClosed detaches the handlers this class attaches during setup
 * and button creation.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using System.ComponentModel;
using MacUIControls;
using Mirilix.Core.Application;
using System.Collections.Generic;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	public class CloseCheckedOutFileDialog : BBPanel
	{
		/// <summary>
		/// Upper bound on comment length, enforced by TextStorageWillProcessEditing.
		/// </summary>
		const int MAX_TEXT_LENGTH = 512;
		readonly string STR_PROJECT_PATH = Resources.StrProjectPathColon;

		public CloseCheckedOutFileDialog (CloseCheckedOutFileViewModel pViewModel) : base (string.Empty)
		{
			ViewModel = pViewModel;

			ViewModel.PropertyChanged += ViewModelPropertyChanged;
			
			SetupUI ();
			SetupConstraints ();

			// Width is read only after the views and constraints exist, because it depends on the
			// content view's fitting size.
			SetContentSize (new CGSize(Width, Height));
		}

		public CloseCheckedOutFileViewModel ViewModel { get; private set; }
		public BBLabelWithTextField ProjectPathLabelField { get; private set; }
		public BBLabel CommentLabel { get; private set; }
		public NSScrollView CommentScrollView { get; private set; }
		public NSTextView CommentTextView { get; private set; }
		public NSButton UndoCheckoutButton { get; private set; }
		public NSButton UpdateServerButton { get; private set; }

		void SetupUI()
		{
			var pathColumn = new List<string> { STR_PROJECT_PATH };

			var columnWidth = TextRenderingUtilities.MeasureMaximumTextWidth(pathColumn);
			// Label column width is measured from the single label string.
			ProjectPathLabelField = new BBLabelWithTextField(STR_PROJECT_PATH, new NativeControlFactory(), columnWidth);
			ProjectPathLabelField.TextField.Editable = false;
			ProjectPathLabelField.TextField.Selectable = true;
			ProjectPathLabelField.TextField.StringValue = ViewModel.ProjectPath;
			ProjectPathLabelField.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (ProjectPathLabelField);

			CommentLabel = new BBLabel(Resources.StrComment);
			CommentLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			ContentView.AddSubview (CommentLabel);

			// do up the message TextView
			CommentTextView = new NSTextView();
			CommentTextView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
			// Every edit to the comment passes through the length clamp below.
			CommentTextView.TextStorage.TextStorageWillProcessEditing += TextStorageWillProcessEditing;

			// wrap message TextView with scroll view
			CommentScrollView = new NSScrollView();
			CommentScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
			CommentScrollView.DocumentView = CommentTextView;
			ContentView.AddSubview (CommentScrollView);
		}

		void SetupConstraints ()
		{
			var dict = NSMutableDictionary.FromObjectsAndKeys(
				new NSObject[] { ProjectPathLabelField, CommentLabel, CommentScrollView, ButtonStrip},
				new NSString[] { new NSString ("ProjectPath"), new NSString ("Label"), new NSString ("Comment"), new NSString("Buttons")});

			// Stacks the path row, comment label, comment scroll view and button strip from the
			// top, fixing the first two rows at 20 points high.
			var vertConstraints = NSLayoutConstraint.FromVisualFormat ("V:|-20-[ProjectPath(==20)]-[Label(==20)]-[Comment]-[Buttons]", 0, new NSDictionary(), dict);
			ContentView.AddConstraints (vertConstraints);
			ApplyWidthConstraint (CommentLabel, 20);
			ApplyWidthConstraint (ProjectPathLabelField, 20);
			ApplyWidthConstraint (CommentScrollView, 20);
		}

		/// <summary>
		/// Builds the buttons in the order OK (retitled to check-in), undo check-out, update server
		/// copy, cancel. It creates and wires the two extra buttons, so DialogClosed relies on this
		/// having run before it unhooks them.
		/// </summary>
		List<NSButton> GetButtons()
		{
			OKButton.Title = Resources.StrCheckin;
			UndoCheckoutButton = new NSButton();
			UndoCheckoutButton.Title = Resources.StrUndoCheckOut;
			UndoCheckoutButton.Activated += UndoCheckoutButtonActivated;

			UpdateServerButton = new NSButton();
			UpdateServerButton.Title = Resources.StrUpdateServerCopy;
			UpdateServerButton.Activated += UpdateServerButtonActivated;

			var buttonView = new List<NSButton>();
			buttonView.Add(OKButton);
			buttonView.Add(UndoCheckoutButton);
			buttonView.Add(UpdateServerButton);
			buttonView.Add(CancelButton);
			return buttonView;
		}

		/// <summary>
		/// Keeps the view in step with view model changes; other property names are ignored.
		/// </summary>
		void ViewModelPropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) 
			{
			case "Comment":
				CommentTextView.Value = ViewModel.Comment;
				break;

			case "ProjectPath":
				ProjectPathLabelField.TextField.StringValue = ViewModel.ProjectPath;
				break;
			}
		}

		#region Overrides

		protected override int Width 
		{ 
			// At least the base width, widened to the laid-out content plus 20; e.g. base 400 and
			// fitting width 450 give 470.
			get {  return Math.Max(base.Width, (int) ContentView.FittingSize.Width + 20); } 
		}

		protected override bool HasCancelButton 
		{ 
			get {  return true; } 
		}

		protected override List<NSButton> Buttons
		{
			get
			{
				return GetButtons();
			} 
		}

		protected override void DialogClosed()
		{
			base.DialogClosed ();
			// Removes the handlers added in the constructor, SetupUI and GetButtons so they stop
			// firing after close.
			ViewModel.PropertyChanged -= ViewModelPropertyChanged;
			CommentTextView.TextStorage.TextStorageWillProcessEditing -= TextStorageWillProcessEditing;
			UpdateServerButton.Activated -= UpdateServerButtonActivated;
			UndoCheckoutButton.Activated -= UndoCheckoutButtonActivated;
		}

		public async override void OkPressed()
		{
			// The comment is pushed to the view model before the command runs, and the base OK
			// handling waits until check-in finishes.
			ViewModel.Comment = CommentTextView.Value;
			await ViewModel.CheckinCommand.ExecuteAsync(null);
			base.OkPressed();
		}
		#endregion

		#region Event Handlers
		async void UndoCheckoutButtonActivated (object sender, EventArgs e)
		{
			// Same pattern as OK: sync the comment, await the command, then close.
			ViewModel.Comment = CommentTextView.Value;
			await ViewModel.UndoCheckoutCommand.ExecuteAsync(null);
			Close();
		}

		async void UpdateServerButtonActivated (object sender, EventArgs e)
		{
			ViewModel.Comment = CommentTextView.Value;
			await ViewModel.UpdateServerCopyCommand.ExecuteAsync(null);
			Close();
		}

		void TextStorageWillProcessEditing (object sender, EventArgs e)
		{
			// you can't limit the maximum length of an NSTextView value so here's some code
			// to clamp it to a certain number of characters. Why this method isn't in the delegate I have no idea.
			if (CommentTextView.Value != null && CommentTextView.Value.Length > MAX_TEXT_LENGTH) 
			{
				// Keeps the first 512 characters, so a 600-character paste is cut to 512; if the
				// reassignment raises this event again, the length is then exactly 512 and the
				// check stops it.
				CommentTextView.Value = CommentTextView.Value.Substring (0, MAX_TEXT_LENGTH);
			}
		}
		#endregion
	}
}
