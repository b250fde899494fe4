/*
 * Builds the header and footer editing panel: six text editors in two rows of three, with a strip
 * of insert buttons below them, all bound to one EditHeaderFooterViewModel. Typing in an editor
 * copies that editor's text into the matching view-model property. View-model change notifications
 * push text the other way, and _isEditing keeps the two directions from feeding each other. Tab
 * and Shift-Tab are intercepted to cycle focus among the six editors. Each insert button first
 * records the focused editor and its selection in the view model, then runs that button's command
 * on the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mirilix.Apple.Utilities;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using PlatformCommon.HeaderFooter;
using MacUIControls;

namespace Mac.Common.Dialogs.HeadersFooters
{
	//EditHeadersAndFootersPanel
	public class EditHeadersAndFootersPanel : NSView
	{
		public const int PANEL_HEIGHT					= 148;
		public const int PANEL_WIDTH					= 500;
		public const int TEXT_HORIZONTAL_GAP			= 10;
		public const int TEXT_VERTICAL_GAP				= 5;
		public const int TEXT_START_POSITION_X			= 0;
		/// <summary>
		/// True only while an edit handler is writing editor text into the view model. The
		/// PropertyChanged handler returns early while it is set, so it does not write that same
		/// text back into the editor whose storage is in the middle of an edit.
		/// </summary>
		private bool _isEditing							= false;

		/// <summary>
		/// Maps each editor's NSTextView back to its position, so SetViewModelProperties can tell
		/// the view model which editor holds focus. It is filled once in CreateComponents, and Add
		/// would throw if the same text view were registered twice.
		/// </summary>
		private Dictionary<NSTextView, HeaderTextEditorPosition> _viewPosition = new Dictionary<NSTextView, HeaderTextEditorPosition>();
		private EditHeaderFooterViewModel _viewModel;

		/// <summary>
		/// The order matters: the editors must exist before the constraints and the initial text
		/// refer to them. The PropertyChanged subscription comes last, after InitializeHeaderText
		/// has already filled the editors.
		/// </summary>
		public EditHeadersAndFootersPanel(EditHeaderFooterViewModel pViewModel)
		{
			_viewModel								= pViewModel;
			TranslatesAutoresizingMaskIntoConstraints = false;
			Height									= PANEL_HEIGHT;
			Width									= PANEL_WIDTH;
			CreateComponents();
			SetLayoutConstraints();
			InitializeHeaderText();
			_viewModel.PropertyChanged				+= EditHeaderFooterViewModel_PropertyChanged;
		}

		public int Height { get; set; }
		public int Width { get; set; }

		public HeaderTextEditor UpperLeft { get; private set; }
		public HeaderTextEditor UpperCenter { get; private set; }
		public HeaderTextEditor UpperRight { get; private set; }

		public HeaderTextEditor LowerLeft { get; private set; }
		public HeaderTextEditor LowerCenter { get; private set; }
		public HeaderTextEditor LowerRight { get; private set; }

		public InsertButtonStripView InsertStrip { get; private set; }

		private void CreateComponents()
		{
			// All six text views share this handler. Returning true tells the text view the
			// command was handled, so Tab and Shift-Tab move focus instead of inserting a tab
			// character. Any other command returns false and keeps its normal behaviour.
			NSTextViewSelectorCommand navigationHandler = (NSTextView textView, Selector commandSelector) => {
				if (commandSelector.Name == "insertTab:")
				{
					RotateForward();
					return true;
				}
				if (commandSelector.Name == "insertBacktab:")
				{
					RotateBackward();
					return true;
				}
				return false;
			};

			// Each edit handler is attached to its editor's TextStorageWillProcessEditing, so it
			// runs on every change to that storage, including the AppendText calls in
			// InitializeHeaderText. It raises _isEditing around the assignment so that the
			// resulting PropertyChanged is ignored.
			UpperLeft								= new HeaderTextEditor(Mirilix.Apple.Resources.Resources.StrHeaderLeft, 
																 Justification.left, (a, b) => { _isEditing = true; _viewModel.UpperLeftText = UpperLeft.GetText(); _isEditing = false; } );
			UpperLeft.TextView.DoCommandBySelector	= navigationHandler;
			_viewPosition.Add(UpperLeft.TextView, HeaderTextEditorPosition.UpperLeft);

			UpperCenter								= new HeaderTextEditor(Mirilix.Apple.Resources.Resources.StrHeaderCenter, 
																 Justification.center, (a, b) => { _isEditing = true; _viewModel.UpperCenterText = UpperCenter.GetText(); _isEditing = false; } );
			UpperCenter.TextView.DoCommandBySelector = navigationHandler;
			_viewPosition.Add(UpperCenter.TextView, HeaderTextEditorPosition.UpperCenter);

			UpperRight								= new HeaderTextEditor(Mirilix.Apple.Resources.Resources.StrHeaderRight, 
																 Justification.right, (a, b) => { _isEditing = true; _viewModel.UpperRightText = UpperRight.GetText(); _isEditing = false; } );
			UpperRight.TextView.DoCommandBySelector	= navigationHandler;
			_viewPosition.Add(UpperRight.TextView, HeaderTextEditorPosition.UpperRight);

			LowerLeft								= new HeaderTextEditor(Mirilix.Apple.Resources.Resources.StrFooterLeft, 
																 Justification.left, ( a, b ) => { _isEditing = true; _viewModel.LowerLeftText = LowerLeft.GetText(); _isEditing = false; } );
			LowerLeft.TextView.DoCommandBySelector	= navigationHandler;
			_viewPosition.Add(LowerLeft.TextView, HeaderTextEditorPosition.LowerLeft);

			LowerCenter								= new HeaderTextEditor(String.Empty, 
																 Justification.center, ( a, b ) => { _isEditing = true; _viewModel.LowerCenterText = LowerCenter.GetText(); _isEditing = false; } );
			LowerCenter.TextView.DoCommandBySelector = navigationHandler;
			_viewPosition.Add(LowerCenter.TextView, HeaderTextEditorPosition.LowerCenter);

			LowerRight								= new HeaderTextEditor(String.Empty, 
																 Justification.right, ( a, b ) => { _isEditing = true; _viewModel.LowerRightText = LowerRight.GetText(); _isEditing = false; } );
			LowerRight.TextView.DoCommandBySelector	= navigationHandler;
			_viewPosition.Add(LowerRight.TextView, HeaderTextEditorPosition.LowerRight);

			// These selector names must match the Export attributes on the button action methods
			// below. Renaming one side alone leaves the button with no method to call.
			InsertStrip								= new InsertButtonStripView();
			InsertStrip.PageNumberButton.Target		= this;
			InsertStrip.PageNumberButton.Action		= new Selector("PageNumberButton");
			InsertStrip.DateButton.Target			= this;
			InsertStrip.DateButton.Action			= new Selector("DateButton");
			InsertStrip.BatesNumberButton.Target	= this;
			InsertStrip.BatesNumberButton.Action	= new Selector("BatesNumberButton");
			InsertStrip.FileDataButton.Target		= this;
			InsertStrip.FileDataButton.Action		= new Selector("FileDataButton");

			// The editors and the strip are added as subviews before SetLayoutConstraints runs,
			// because their constraints are set relative to this panel.
			AddSubview(UpperLeft);
			AddSubview(UpperCenter);
			AddSubview(UpperRight);
			AddSubview(LowerLeft);
			AddSubview(LowerCenter);
			AddSubview(LowerRight);
			AddSubview(InsertStrip);
		}

		/// <summary>
		/// Moves focus in reading order: upper left, center and right, then lower left, center and
		/// right, and from lower right back to upper left. If focus is in none of the six text
		/// views, nothing changes.
		/// </summary>
		private void RotateForward()
		{
			NSResponder responder = Window.FirstResponder;
			if (responder == UpperLeft.TextView)
			{
				Window.MakeFirstResponder(UpperCenter.TextView);
			}
			else if (responder == UpperCenter.TextView)
			{
				Window.MakeFirstResponder(UpperRight.TextView);
			}
			else if (responder == UpperRight.TextView)
			{
				Window.MakeFirstResponder(LowerLeft.TextView);
			}
			else if (responder == LowerLeft.TextView)
			{
				Window.MakeFirstResponder(LowerCenter.TextView);
			}
			else if (responder == LowerCenter.TextView)
			{
				Window.MakeFirstResponder(LowerRight.TextView);
			}
			else if (responder == LowerRight.TextView)
			{
				Window.MakeFirstResponder(UpperLeft.TextView);
			}
		}

		/// <summary>
		/// Reverses RotateForward: each editor hands focus to the one before it, and upper left
		/// wraps round to lower right.
		/// </summary>
		private void RotateBackward()
		{
			NSResponder responder = Window.FirstResponder;
			if (responder == UpperLeft.TextView)
			{
				Window.MakeFirstResponder(LowerRight.TextView);
			}
			else if (responder == UpperCenter.TextView)
			{
				Window.MakeFirstResponder(UpperLeft.TextView);
			}
			else if (responder == UpperRight.TextView)
			{
				Window.MakeFirstResponder(UpperCenter.TextView);
			}
			else if (responder == LowerLeft.TextView)
			{
				Window.MakeFirstResponder(UpperRight.TextView);
			}
			else if (responder == LowerCenter.TextView)
			{
				Window.MakeFirstResponder(LowerLeft.TextView);
			}
			else if (responder == LowerRight.TextView)
			{
				Window.MakeFirstResponder(LowerCenter.TextView);
			}
		}
		/// <summary>
		/// Sets the layout constraints.
		/// </summary>
		private void SetLayoutConstraints()
		{
			// Every editor gets the fixed HeaderTextEditor size of 50 high by 166 wide. The insert
			// strip is sized from its own intrinsic content size, truncated to whole points.
			ConstraintUtilities.SetComponentHeight(this, UpperLeft, HeaderTextEditor.GetHeight());
			ConstraintUtilities.SetComponentHeight(this, UpperCenter, HeaderTextEditor.GetHeight());
			ConstraintUtilities.SetComponentHeight(this, UpperRight, HeaderTextEditor.GetHeight());

			ConstraintUtilities.SetComponentHeight(this, LowerLeft, HeaderTextEditor.GetHeight());
			ConstraintUtilities.SetComponentHeight(this, LowerCenter, HeaderTextEditor.GetHeight());
			ConstraintUtilities.SetComponentHeight(this, LowerRight, HeaderTextEditor.GetHeight());

			ConstraintUtilities.SetComponentWidth(this, UpperLeft, HeaderTextEditor.GetWidth());
			ConstraintUtilities.SetComponentWidth(this, UpperCenter, HeaderTextEditor.GetWidth());
			ConstraintUtilities.SetComponentWidth(this, UpperRight, HeaderTextEditor.GetWidth());

			ConstraintUtilities.SetComponentWidth(this, LowerLeft, HeaderTextEditor.GetWidth());
			ConstraintUtilities.SetComponentWidth(this, LowerCenter, HeaderTextEditor.GetWidth());
			ConstraintUtilities.SetComponentWidth(this, LowerRight, HeaderTextEditor.GetWidth());

			ConstraintUtilities.SetComponentHeight(this, InsertStrip, (int)(InsertStrip.IntrinsicContentSize.Height));
			ConstraintUtilities.SetComponentWidth(this, InsertStrip, (int)(InsertStrip.IntrinsicContentSize.Width));

			// Positions are absolute offsets from this panel's left and top edges. With a width of
			// 166 and a gap of 10, the three columns start at 0, 176 and 352.
			int leftPosition = 0,
				topPosition = 4;

			//Row 1
			ConstraintUtilities.SetPositionFromLeft(this, UpperLeft, leftPosition);
			ConstraintUtilities.SetPositionFromTop(this, UpperLeft, topPosition);
			leftPosition += HeaderTextEditor.GetWidth() + TEXT_HORIZONTAL_GAP;

			ConstraintUtilities.SetPositionFromLeft(this, UpperCenter, leftPosition);
			ConstraintUtilities.SetPositionFromTop(this, UpperCenter, topPosition);
			leftPosition += HeaderTextEditor.GetWidth() + TEXT_HORIZONTAL_GAP;

			ConstraintUtilities.SetPositionFromLeft(this, UpperRight, leftPosition);
			ConstraintUtilities.SetPositionFromTop(this, UpperRight, topPosition);

			//Row 2
			leftPosition = 0;
			// The second row's top is 4 + 50 + 5 = 59.
			topPosition += HeaderTextEditor.GetHeight() + TEXT_VERTICAL_GAP;

			ConstraintUtilities.SetPositionFromLeft(this, LowerLeft, leftPosition);
			ConstraintUtilities.SetPositionFromTop(this, LowerLeft, topPosition);
			leftPosition += HeaderTextEditor.GetWidth() + TEXT_HORIZONTAL_GAP;

			ConstraintUtilities.SetPositionFromLeft(this, LowerCenter, leftPosition);
			ConstraintUtilities.SetPositionFromTop(this, LowerCenter, topPosition);
			leftPosition += HeaderTextEditor.GetWidth() + TEXT_HORIZONTAL_GAP;

			ConstraintUtilities.SetPositionFromLeft(this, LowerRight, leftPosition);
			ConstraintUtilities.SetPositionFromTop(this, LowerRight, topPosition);

			//Rows 3 & 4
			leftPosition = 0;
			// The insert strip's top is 59 + 55 = 114, and the strip sits 2 points in from the
			// left edge.
			topPosition += 55;

			ConstraintUtilities.SetPositionFromLeft(this, InsertStrip, leftPosition + 2);
			ConstraintUtilities.SetPositionFromTop(this, InsertStrip, topPosition);
		}

		/// <summary>
		/// Initializes the header text.
		/// </summary>
		private void InitializeHeaderText()
		{
			// AppendText adds to whatever an editor already holds. The editors were just created,
			// so each starts with only the view model's current text.
			UpperLeft.AppendText(_viewModel.UpperLeftText);
			UpperCenter.AppendText(_viewModel.UpperCenterText);
			UpperRight.AppendText(_viewModel.UpperRightText);

			LowerLeft.AppendText(_viewModel.LowerLeftText);
			LowerCenter.AppendText(_viewModel.LowerCenterText);
			LowerRight.AppendText(_viewModel.LowerRightText);
		}

		/// <summary>
		/// Pushes a changed view-model text into the matching editor with SetText, which replaces
		/// the text rather than appending to it. Any other property name falls through the switch
		/// and is ignored.
		/// </summary>
		private void EditHeaderFooterViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_isEditing)
			{
				return;
			}
			switch (e.PropertyName)
			{
				case "UpperLeftText":
					UpperLeft.SetText(_viewModel.UpperLeftText);
					break;
				case "UpperCenterText":
					UpperCenter.SetText(_viewModel.UpperCenterText);
					break;
				case "UpperRightText":
					UpperRight.SetText(_viewModel.UpperRightText);
					break;

				case "LowerLeftText":
					LowerLeft.SetText(_viewModel.LowerLeftText);
					break;
				case "LowerCenterText":
					LowerCenter.SetText(_viewModel.LowerCenterText);
					break;
				case "LowerRightText":
					LowerRight.SetText(_viewModel.LowerRightText);
					break;
			}
		}

		/// <summary>
		/// Gives the view model the insertion context before a button command runs: which editor
		/// has focus, and its selection as a start and a length. If focus is outside the six
		/// editors, the view model keeps whatever values it held before.
		/// </summary>
		private void SetViewModelProperties()
		{

			if (Window.FirstResponder is NSTextView textView
				&& _viewPosition.TryGetValue(textView, out HeaderTextEditorPosition editorPosition))
			{
				_viewModel.ActiveEditor = editorPosition;
				// SelectedRange holds native integers, and the casts narrow the start and length
				// to int. A bare caret after the fifth character gives Location 5 and Length 0.
				_viewModel.Location = (int)textView.SelectedRange.Location;
				_viewModel.Length = (int)textView.SelectedRange.Length;
			}
		}

		#region Mac button actions

		/// <summary>
		/// Each action records focus and selection first and only then runs its command with no
		/// parameter, so ActiveEditor, Location and Length are in place when the command runs.
		/// </summary>
		[Export("PageNumberButton")]
		private void PageNumberButtonAction()
		{
			SetViewModelProperties();
			_viewModel.PageNumberButtonCommand.Execute(null);
		}

		[Export("DateButton")]
		private void DateButtonAction()
		{
			SetViewModelProperties();
			_viewModel.DateButtonCommand.Execute(null);
		}

		[Export("BatesNumberButton")]
		private void BatesNumberButtonAction()
		{
			SetViewModelProperties();
			_viewModel.BatesNumberButtonCommand.Execute(null);
		}

		[Export("FileDataButton")]
		private void FileDataButtonAction()
		{
			SetViewModelProperties();
			_viewModel.FileDataButtonCommand.Execute(null);
		}
		#endregion


	}

}
