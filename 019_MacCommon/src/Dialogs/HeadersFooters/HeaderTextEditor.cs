/*
 * Builds one labelled text box for the header and footer panel: a bold caption 20 points high on
 * top and, below it, a scroll view holding an NSTextView 30 points high, for a fixed total of 166
 * by 50. The caller's handler is attached to the text storage's will-process-editing event. The
 * caller reads, appends or replaces the text through GetText, AppendText and SetText.
 */
using System;
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;

using MacUIControls;

namespace Mac.Common.Dialogs.HeadersFooters
{
	/// <summary>
	/// Header text editor view.
	/// </summary>
	public class HeaderTextEditor : NSView
	{
		public const int TEXT_LABEL_HEIGHT					= 20;
		public const int TEXT_HEIGHT						= 50;
		public const int TEXT_WIDTH							= 166;
		private Justification _justification;
		private BBLabel _labelView;

		public NSTextView TextView { get; private set; }

		private NSScrollView _scroller;
		private string _label;


		/// <summary>
		/// The creation order is fixed. CreateScroller uses TextView as its document view, so
		/// CreateTextView must run first, and the subviews are added before SetConstraints and
		/// JustifyLabel tie them to this view.
		/// </summary>
		public HeaderTextEditor (string pLabel, Justification pJustification, EventHandler pEditHandler)
		{
			_label = pLabel;
			_justification = pJustification;
			TranslatesAutoresizingMaskIntoConstraints = false;

			CreateLabelView();
			CreateTextView();
			CreateScroller();

			AddSubview(_labelView);
			AddSubview(_scroller);

			SetConstraints();
			JustifyLabel();

			TextView.TextStorage.TextStorageWillProcessEditing += pEditHandler;
		}

		/// <summary>
		/// Appends the text.
		/// </summary>
		/// <param name="pText">Text.</param>
		public void AppendText(string pText)
		{
			// Adds to the end of the existing text without clearing it. This is still a storage
			// edit, so the constructor's edit handler runs.
			TextView.TextStorage.Append(new NSAttributedString(pText));
		}

		public void SetText(string pText)
		{
			// Replaces the whole contents with pText.
			TextView.TextStorage.SetString(new NSAttributedString(pText));
		}

	    public string GetText()
	    {
		    // Returns the plain string, without attributes.
		    return TextView.Value;
	    }

		/// <summary>
		/// Creates the text view.
		/// </summary>
		private void CreateTextView()
		{
			int labelHeight                 = TEXT_LABEL_HEIGHT;
			// The text view frame, like the scroller's below, starts 20 points down and is 50 − 20
			// = 30 high, the space left under the label.
			TextView = new NSTextView(new CGRect(0, labelHeight, GetWidth(), GetHeight() - labelHeight));

			// Keeps typed straight quotes as they are instead of turning them into curly quotes.
			TextView.AutomaticQuoteSubstitutionEnabled = false;
		}

		/// <summary>
		/// Creates the scroller.
		/// </summary>
		private void CreateScroller()
		{
			int labelHeight         = TEXT_LABEL_HEIGHT;
			_scroller               = new NSScrollView(new CGRect(0, labelHeight , GetWidth(), GetHeight() - labelHeight));

			var contentSize         = _scroller.ContentSize;
			_scroller.BorderType    = NSBorderType.NoBorder;

			_scroller.HasVerticalScroller       = false;
			_scroller.HasHorizontalScroller     = false;
			_scroller.TranslatesAutoresizingMaskIntoConstraints = false;

			_scroller.HasVerticalScroller       = true;
			_scroller.BackgroundColor           = NSColor.Clear;

			// The text view becomes the scrolled content, so the scroller places it instead of it
			// being added as a direct subview.
			_scroller.DocumentView              = TextView;
		}

		/// <summary>
		/// Creates the label view.
		/// </summary>
		private void CreateLabelView()
		{
			_labelView          = new BBLabel(_label)
			{
				BackgroundColor			= NSColor.Clear,
				TextColor				= NSColor.Black,
				DrawsBackground			= true,
				Editable				= false,
				Bordered				= false,
				StringValue				= _label,
				Font					= NSFont.BoldSystemFontOfSize(11.5f),
				TranslatesAutoresizingMaskIntoConstraints = false
			};
		}

		/// <summary>
		/// Justifies the label.
		/// </summary>
		private void JustifyLabel()
		{
			NSLayoutConstraint positionConstraint = null;
			// Only the caption's horizontal anchor follows the justification: its left edge,
			// center or right edge is matched to this view's. Any other value adds no horizontal
			// constraint.
			switch (_justification)
			{
				case Justification.left:
					positionConstraint = NSLayoutConstraint.Create(_labelView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1.0f, 0);
					break;
				case Justification.center:
					positionConstraint = NSLayoutConstraint.Create(_labelView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterX, 1.0f, 0);
					break;
				case Justification.right:
					positionConstraint = NSLayoutConstraint.Create(_labelView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1.0f, 0);
					break;
			}
			if (positionConstraint != null)
			{
				AddConstraint(positionConstraint);
			}

		}

		/// <summary>
		/// Sets the constraints.
		/// </summary>
		private void SetConstraints()
		{
			// The label occupies 0 to 20 from the top and the scroller 20 to 50. Only the scroller
			// gets a width, 166.
			int labelHeight = TEXT_LABEL_HEIGHT;

			ConstraintUtilities.SetComponentHeight(this, _labelView, labelHeight);
			ConstraintUtilities.SetComponentHeight(this, _scroller, GetHeight() - labelHeight);
			ConstraintUtilities.SetComponentWidth(this, _scroller, GetWidth());

			ConstraintUtilities.SetPositionFromTop(this, _labelView, 0);
			ConstraintUtilities.SetPositionFromTop(this, _scroller, labelHeight);
		}


		/// <summary>
		/// Static, so the panel can size and place editors by these values without an instance.
		/// </summary>
		public static int GetHeight()
		{
			return TEXT_HEIGHT;
		}


		public static int GetWidth()
		{
			return TEXT_WIDTH;
		}

	}
}
