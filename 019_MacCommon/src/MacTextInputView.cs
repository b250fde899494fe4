/*
 * Hosts an NSTextView subclass that edits the rich text of a PDF annotation or text form field on
 * screen, and keeps the view and the document's rich-text model in step. MacTextInputView is the
 * outer, shadowed container. It forwards the editing calls to its TextView, adds the token button
 * under the text for stamp documents, and grows its own frame to fit both. TextView loads the
 * host's flat text when editing starts and styles it character by character from the model. It
 * installs a private delegate that applies each keystroke to the model before the view accepts it,
 * and resizes the box as text grows. Editing must begin through EditingStarted, which installs
 * that delegate. EditingEnded commits dirty text and returns input to the default interaction.
 */
using System;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using CoreGraphics;
using Mirilix.PDF.Annotations;
using PlatformCommon;
using Mirilix.PDF.Forms;
using AppKit;
using Foundation;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.Type1.Cache;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Fonts.Type1.Standard14;
using System.Linq;
using Mac.Common.Application;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF;
using Mac.Common.Menu;
using Mirilix.PDF.Util;

namespace Mac.Common
{
	public class MacTextInputView : NSView, ITextInputView
	{
		/// <summary>
		/// Used for the shadow offset and the blur radius alike, in points.
		/// </summary>
		public const int SHADOW = 10;

		private TextView m_oTextView = null;
		private NSButton m_oDynamicTextButton = null;

		public MacTextInputView(CGRect pFrame, AEditRichText pInteraction) : base(pFrame)
		{
			WantsLayer = true;
			// Masking is turned off so the shadow can draw outside the view's bounds.
			Layer.MasksToBounds = false;
			var shadow = new NSShadow();

			shadow.ShadowColor = NSColor.Black;
			shadow.ShadowOffset = new CGSize(SHADOW, SHADOW);
			shadow.ShadowBlurRadius = SHADOW;

			Shadow = shadow;
			m_oTextView = new TextView(pFrame, this);
			EditRichText = pInteraction;
			// The token button is created only for stamp documents; elsewhere m_oDynamicTextButton
			// stays null and the Frame setter skips the button layout.
			if (EditRichText.DocumentCanvas.DocumentContext.Document.IsStamp)
			{
				m_oDynamicTextButton = new MacDynamicTextButton(m_oTextView);
				AddSubview(m_oDynamicTextButton);
			}

			AddSubview(m_oTextView);
		}

		public bool DoNotScroll
		{
			get { return m_oTextView.DoNotScroll; }
			set { m_oTextView.DoNotScroll = value; }
		}

		#region ITextInputView Implementation

		/// <summary>
		/// Set from the text view's frame, converted to PDF space, on key-up and on gaining focus;
		/// GetPreferredSize reports its size.
		/// </summary>
		public BBRectangleF PDFTextArea { get; set; }

		public BBSizeF GetPreferredSize()
		{
			return PDFTextArea.Size;
		}

		/// <summary>
		/// A flipped view has its origin at the top left, so y = Height in the Frame setter places
		/// the token button just under the text.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

		public void SetInsets()
		{
			m_oTextView.SetInsets();
		}

		public void SetTextProperties()
		{
			m_oTextView.SetTextProperties();
		}

		public AEditRichText EditRichText
		{
			get
			{
				return m_oTextView.EditRichText;
			}
			set
			{
				m_oTextView.EditRichText = value;
			}
		}

		public int TextLength
		{
			// Counts characters in the view's current string, which may differ from the model
			// until edits are committed.
			get { return m_oTextView.Value.Length; }
		}

		public override CGRect Frame
		{
			get { return base.Frame; }
			set
			{
				if (m_oDynamicTextButton != null)
				{
					// The button keeps its own size, sits at the left edge, and starts where the
					// text ends. With a 200×100 text area and a 30-high button, the button goes to
					// y = 100 and the container becomes 200×130.
					m_oDynamicTextButton.Frame = new CGRect(0, value.Height, m_oDynamicTextButton.Frame.Width, m_oDynamicTextButton.Frame.Height);
					base.Frame = new CGRect(value.X, value.Y, value.Width, value.Height + m_oDynamicTextButton.Frame.Height);
				}
				else
				{
					base.Frame = value;
				}
				// Equal min and max sizes pin the text view to exactly the requested size.
				m_oTextView.MinSize = value.Size;
				m_oTextView.MaxSize = value.Size;
				// This sets TextView.Frame, which sets this Frame again with the same size; the
				// equality check in TextView's setter ends that loop.
				m_oTextView.Frame = new CGRect(0, 0, value.Width, value.Height);
			}

		}

		public void BeginEditing()
		{
			// EditingStarted installs the delegate, and BecomeFirstResponder needs that delegate,
			// so it has to run before the focus change.
			m_oTextView.EditingStarted();
			Window.MakeFirstResponder(m_oTextView);
		}

		public void EndEditing()
		{
			m_oTextView.EditingEnded();
			// Only gives up focus if the text view holds it; passing null to MakeFirstResponder
			// makes the window itself the first responder.
			if (Window != null && Window.FirstResponder == m_oTextView)
				Window.MakeFirstResponder(null);
		}

		public int GetTextSelectionStart()
		{
			// Without focus, the selection is reported as 0, not as the view's stale range.
			if (Window != null && Window.FirstResponder == m_oTextView)
				return (int)m_oTextView.SelectedRange.Location;
			else
				return 0;
		}

		public int GetTextSelectionEnd()
		{
			if (Window != null && Window.FirstResponder == m_oTextView)
				return (int)(m_oTextView.SelectedRange.Location + m_oTextView.SelectedRange.Length);
			else
				return 0;
		}

		public void SetBackgroundColor(NSColor pColor)
		{
			m_oTextView.BackgroundColor = pColor;
		}
		#endregion ITextInputView Implementation
	}

	public partial class TextView : NSTextView
	{
		private CGRect m_rFrame;
		private MacTextInputView m_oParent;
		public TextView(CGRect pFrame, MacTextInputView pParent) : base(pFrame)
		{
			UsesFontPanel = false;
			RichText = true;
			m_oParent = pParent;
			AutomaticQuoteSubstitutionEnabled = false;
			// The initial values come from stored preferences; the overrides below write any
			// change straight back to those preferences.
			ContinuousSpellCheckingEnabled = ApplePreferences.Keg.SpellingEnableSpellCheck;
			AutomaticSpellingCorrectionEnabled = ApplePreferences.Keg.AutoCorrectSpelling;
		}

		public bool DoNotScroll { get; set; }

		/// <summary>
		/// Insets the text from the box edge by the markup's margin plus its border width, scaled to
		/// the view, plus 6. Leader-line content has no default margin; other content uses 5.
		/// </summary>
		public void SetInsets()
		{
			// For example, with no body margin set, margin 5, border width 1 and scale 2, the
			// inset is 2 × (5 + 1) + 6 = 18 on both axes.
			float pMargin = ((EditRichText is EditLeaderLineRichTextContent) ? 0 : 5);

			var activeAnnotation = AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotation;

			// With no active annotation the inset keeps its last value.
			if (activeAnnotation != null)
			{
				float pBorderWidth = activeAnnotation.BorderWidth;
				float borderMargin = EditRichText.RichText.Body.MarginSet ? EditRichText.RichText.Body.Margin : pMargin;
				float lMargin = AApplicationMac.Core.ActiveDocumentContext.Scale * (borderMargin + pBorderWidth) + 6;
				TextContainerInset = new CGSize(lMargin, lMargin);
			}
		}

		/// <summary>
		/// Null until EditingStarted assigns a TextDelegate to Delegate.
		/// </summary>
		private TextDelegate _textDelegate
		{
			get { return Delegate as TextDelegate; }
		}

		/// <summary>
		/// Detect key presses and process them.
		/// </summary>
		/// <param name="e"></param>
		public override void KeyDown(NSEvent e)
		{
			/*
			 NOTE::
			 Killing of the tab key makes tabbing between display-micro and document-micro of the Xamarin.Forms interface work but this removes the ability
			 to enter tab characters while typing to inside a PDF.
			 */

			if ((int)e.KeyCode == (int)MacKeyCodes.Tab)
			{
				//We need to ensure text values are committed or interpreted.
				EditingEnded();
				//Then we need to fire off normal tab processing(which will move focus to the next element.)
				Application.AApplicationMac.Core.InputManager.KeyDown(e);
				//Edits should now be committed.
			}
			else
			{
				//Follow normal processing path.
				base.KeyDown(e);
			}
		}

		/// <summary>
		/// Turn spell checking on/off.
		/// </summary>
		public override bool ContinuousSpellCheckingEnabled
		{
			get { return base.ContinuousSpellCheckingEnabled; }
			set
			{
				// Setting the property, including the assignment in the constructor, also stores
				// the value in the preferences, so the choice carries over to later text views.
				base.ContinuousSpellCheckingEnabled = value;
				ApplePreferences.Keg.SpellingEnableSpellCheck = value;
			}
		}

		/// <summary>
		/// Turn autocorrect on/off.
		/// </summary>
		public override bool AutomaticSpellingCorrectionEnabled
		{
			get { return base.AutomaticSpellingCorrectionEnabled; }
			set
			{
				base.AutomaticSpellingCorrectionEnabled = value;
				ApplePreferences.Keg.AutoCorrectSpelling = value;
			}
		}

		/// <summary>
		/// Change the PDF text field area when text is entered into the text view.
		/// </summary>
		/// <param name="e"></param>
		public override void KeyUp(NSEvent e)
		{
			base.KeyUp(e);
			// Re-derives the PDF-space area after each key release, so PDFTextArea follows the box
			// as it grows while typing.
			m_oParent.PDFTextArea = EditRichText.DocumentCanvas.ScreenToPDF(Frame.ToBBRectF());
		}

		public override bool BecomeFirstResponder()
		{
			// Resizes the view to fit the current host text before taking focus; this needs the
			// delegate that EditingStarted installs.
			Frame = _textDelegate.GetAdjustedFreeTextSize(this, GetText());
			m_oParent.PDFTextArea = EditRichText.DocumentCanvas.ScreenToPDF(Frame.ToBBRectF());
			return base.BecomeFirstResponder();
		}

		public void SetTextProperties()
		{
			// The selection is saved first because assigning Value resets it; it is restored right
			// after.
			NSRange selectedRange = SelectedRange;
			string text = GetText();
			if (Value != text)
				Value = GetText();
			SetSelectedRange(selectedRange);

			SetUpDefaultTextProperties();
			// An empty string needs no per-character styling; the defaults set just above are
			// enough.
			if (!string.IsNullOrEmpty(Value))
			{
				if (EditRichText.RichText.AutoFontSize)
				{
					SetAutoSizeFontProperties();
				}
				else
				{
					// Styles every model character one at a time, which assumes the view's
					// characters line up one-to-one with RichText indices.
					for (int i = 0; i < EditRichText.RichText.Count; i++)
						SetStyleForRange(new NSRange(i, 1));
				}
			}

		}
		private void SetAutoSizeFontProperties()
		{
			// Starts at size 1 and grows one point at a time while the laid-out text height does
			// not exceed the string's measured height and is still under the frame height. The
			// last step goes one size too far, so the final size is fontSize - 1.
			double fontSize = 1;
			double textHeight = 0;

			Font = NSFont.FromFontName(Font.FontName, (nfloat)fontSize);
			// Asking for the glyph range makes the layout manager lay out the text, so the used
			// rect below reflects the new font.
			LayoutManager.GetGlyphRange(TextContainer);
			textHeight = LayoutManager.GetUsedRectForTextContainer(TextContainer).Height;

			NSString charHeightString = new NSString(Value);
			NSDictionary attribDictionary = NSDictionary.FromObjectAndKey(Font, NSStringAttributeKey.Font);
			double charHeight = charHeightString.StringSize(attribDictionary).Height;

			while (textHeight <= charHeight && textHeight < Frame.Height)
			{
				fontSize++;
				Font = NSFont.FromFontName(Font.FontName, (nfloat)fontSize);
				LayoutManager.GetGlyphRange(TextContainer);

				textHeight = LayoutManager.GetUsedRectForTextContainer(TextContainer).Height;
				attribDictionary = NSDictionary.FromObjectAndKey(Font, NSStringAttributeKey.Font);
				charHeight = charHeightString.StringSize(attribDictionary).Height;
			}
			Font = NSFont.FromFontName(Font.FontName, (nfloat)(fontSize - 1));
		}

		public void SetStyleForRange(NSRange pRange)
		{
			// Each character gets its own attributes from the element that owns it, so
			// neighbouring characters can differ in font, colour and decoration.
			for (int i = (int)pRange.Location; i < pRange.Length + pRange.Location; i++)
			{
				RTChar rtChar = EditRichText.RichText[i];
				AElement elem = rtChar.Parent as AElement;
				NSColor color = NSColor.FromCGColor(elem.Color.ToCGColor());
				NSMutableParagraphStyle textStyle = new NSMutableParagraphStyle();
				textStyle.Alignment = GetTextAlignment(elem.Justification);

				// 1 raises, -1 lowers and 0 leaves the baseline; superscript wins if both flags
				// are set.
				int superScript = elem.Superscript ? 1 : elem.Subscript ? -1 : 0;

				// The values and keys are paired by position, so the order of the two arrays must
				// match entry for entry.
				NSDictionary styles = NSDictionary.FromObjectsAndKeys(new object[] {
					GetFont(elem.FontFamily, elem.FontStyle, elem.FontSize),
					color,
					GetUnderLineStyle(elem.Underline),
					GetUnderLineStyle(elem.LineThrough),
					textStyle,
					superScript},
					new object[] { NSStringAttributeKey.Font,
					NSStringAttributeKey.ForegroundColor,
					NSStringAttributeKey.UnderlineStyle,
					NSStringAttributeKey.StrikethroughStyle,
					NSStringAttributeKey.ParagraphStyle,
					NSStringAttributeKey.Superscript});
				NSRange range = new NSRange(i, 1);

				((NSMutableAttributedString)TextStorage).AddAttributes(styles, range);
			}
		}

		private NSTextAlignment GetTextAlignment(Annotation.JustificationEnu pJustification)
		{
			switch (pJustification)
			{
				case Annotation.JustificationEnu.Center:
					return NSTextAlignment.Center;

				case Annotation.JustificationEnu.Right:
					return NSTextAlignment.Right;

				// Any justification other than Center or Right, including unset values, maps to
				// Left.
				default:
					return NSTextAlignment.Left;
			}
		}

		private NSUnderlineStyle GetUnderLineStyle(bool pUnderlined)
		{
			if (pUnderlined)
				return NSUnderlineStyle.Single;
			else
				return NSUnderlineStyle.None;
		}

		private void SetUpDefaultTextProperties()
		{
			AFontItem fontItem = EditRichText.RichText.GetDefaultFontItem(false);
			// Sets the view-wide font and colour that apply before and beneath the per-character
			// attributes.
			Font = GetFont(fontItem.FamilyName, GetFontStyle(fontItem.Bold, fontItem.Italic), EditRichText.RichText.DefaultFontSize);
			TextColor = NSColor.FromCGColor(EditRichText.RichText.DefaultColor.ToCGColor());

			var nsColor = NSColor.FromCGColor(EditRichText.InteriorColor.ToCGColor());

			// A fully transparent interior would show whatever lies behind the view, so a backdrop
			// is picked from the text colour.
			if (nsColor.AlphaComponent == 0)
			{
				// Background is gray if the text color is white, otherwise it's white.

				if (IsTextWhite())
				{
					BackgroundColor = NSColor.Gray;
				}
				else
				{
					BackgroundColor = NSColor.White;
				}
			}
			else
			{
				BackgroundColor = nsColor;
			}
		}

		private Standard14.FontStyleEnu GetFontStyle(bool pBold, bool pItalic)
		{
			// Flags are combined, so bold and italic together give Bold | Italic.
			Standard14.FontStyleEnu fontStyle = Standard14.FontStyleEnu.Regular;
			if (pBold)
				fontStyle |= Standard14.FontStyleEnu.Bold;
			if (pItalic)
				fontStyle |= Standard14.FontStyleEnu.Italic;
			return fontStyle;
		}

		private NSFont GetFont(string pFamilyName, Standard14.FontStyleEnu pFontStyle, float pFontSize)
		{
			// The size is scaled from PDF points to the view and rounded. For example, 12 pt at
			// scale 1.5 becomes 18, and 11 pt at 1.25 gives 13.75, which rounds to 14.
			float documentViewFontSize = pFontSize * Application.AApplicationMac.Core.ActiveDocumentContext.Scale;
			var font = NSFontManager.SharedFontManager.FontWithFamily(pFamilyName, GetFontTraits(pFontStyle), 0, (float)Math.Round(documentViewFontSize));
			// FontWithFamily returns null when the family or trait combination cannot be found;
			// the system font at the same size is used then.
			if (font == null)
			{
				font = NSFont.SystemFontOfSize((float)Math.Round(documentViewFontSize));
			}

			return font;
		}

		/// <summary>
		/// Compares current font color to NSColor.White.
		/// </summary>
		/// <returns></returns>
		private bool IsTextWhite()
		{
			// Exact colour equality: a near-white or white in another colour space does not count
			// as white.
			return this.TextColor.Equals(NSColor.White);
		}

		/// <summary>
		/// Reference to the RichText Object.
		/// </summary>
		/// <value>The edit rich text.</value>
		public AEditRichText EditRichText { get; set; }

		/// <summary>
		/// Perform tasks required when editing has started.
		/// </summary>
		public void EditingStarted()
		{
			// The host's flat text goes into the view before the delegate that mirrors edits into
			// the model is set, so this load is not treated as a user edit.
			InsertText(new NSString(GetText()));
			SetTextProperties();
			Delegate = new TextDelegate() as INSTextViewDelegate;
			// The new delegate needs the rich text for every edit check, so it is handed over at
			// once.
			_textDelegate.SetRichText(EditRichText);
			SetInsets();
		}

		private string GetText()
		{
			string text = string.Empty;

			// A markup annotation host supplies its own rich text. A widget host supplies the rich
			// text of its text form field. Any other host, or a field with no rich text, gives an
			// empty string.
			AnnotationMarkup acroFormFieldRichTextWidget = EditRichText.RichText.Host as AnnotationMarkup;
			if (acroFormFieldRichTextWidget != null)
			{
				text = acroFormFieldRichTextWidget.RichText.GetFlatText();
			}
			else
			{		// When using this interaction on a non markup annotaiton or acro field like a widget
				AnnotationWidget uiWidget = EditRichText.RichText.Host as AnnotationWidget;
				if (uiWidget != null)
				{
					AcroFormFieldText acroField = uiWidget.FormField as AcroFormFieldText;
					if (acroField != null && acroField.RichText != null)
						text = acroField.RichText.GetFlatText();
				}
			}
			return text;
		}

		/// <summary>
		/// When escape is pressed, stop editing
		/// </summary>
		/// <param name="pObject">P object.</param>
		[Export("cancelOperation:")]
		public void CancelOperation(NSObject pObject)
		{
			EditingEnded();
		}

		/// <summary>
		/// Performs tasks required when editing has ended.
		/// </summary>
		public void EditingEnded()
		{
			try
			{
				// Commits only when the delegate has marked the text dirty. A failure is reported
				// and does not escape, so the finally block still runs.
				if (EditRichText.Dirty)
					EditRichText.CommitText();
			}
			catch (System.Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				var inputManager = Application.AApplicationMac.Core.InputManager;
				// Leaves the current interaction alone unless it is a rich-text edit, so a call
				// that comes after the interaction has already changed has no effect on it.
				if (inputManager.CurrentInteraction is AEditRichText)
					inputManager.SetDefaultInteraction();
			}
		}


		/// <summary>
		/// Sets the frame.  Also changes the superView's frame.
		/// </summary>
		/// <value>The frame.</value>
		public override CGRect Frame
		{
			get { return base.Frame; }
			set
			{
				// Rounding to whole points keeps the comparison below stable, so repeated sets
				// with the same size do not resize the superview again.
				value = Round(value);
				if (m_rFrame != value)
				{
					m_rFrame = value;
					base.Frame = value;
					// The container takes the text view's size but keeps its own position; its
					// Frame setter then adds room for the token button.
					Superview.Frame = new CGRect(Superview.Frame.X, Superview.Frame.Y, value.Width, value.Height);
				}
			}
		}

		public static CGRect Round(CGRect pRect)
		{
			// Each part is rounded on its own; for example, (10.4, 2.5, 99.6, 20.49) becomes (10,
			// 2, 100, 20), since Math.Round rounds halves to even.
			return new CGRect((float)Math.Round(pRect.X), (float)Math.Round(pRect.Y), (float)Math.Round(pRect.Width), (float)Math.Round(pRect.Height));
		}

		private NSFontTraitMask GetFontTraits(Standard14.FontStyleEnu pFontStyle)
		{
			// With neither flag set, unbold and unitalic are asked for explicitly, so a bold or
			// italic face is not picked by default.
			NSFontTraitMask retVal = NSFontTraitMask.Unbold | NSFontTraitMask.Unitalic;

			if ((pFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold &&
					(pFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic)
			{
				retVal = NSFontTraitMask.Italic | NSFontTraitMask.Bold;
			}
			else if ((pFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold)
			{
				retVal = NSFontTraitMask.Bold;
			}
			else if ((pFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic)
			{
				retVal = NSFontTraitMask.Italic;
			}

			return retVal;
		}

		public override void DidChangeText()
		{
			if (EditRichText.RichText.AutoFontSize)
				SetAutoSizeFontProperties();
			else
			{
				// The restyled range reaches one character back from the caret so the character
				// just typed is covered. A caret at 5 with no selection restyles (4, 1); at 0 the
				// range is empty and nothing is restyled.
				nint diff = SelectedRange.Location > 0 ? 1 : 0;
				NSRange range = new NSRange(SelectedRange.Location - diff, SelectedRange.Length + diff);
				SetStyleForRange(range);
			}

			base.DidChangeText();
		}

		private class TextDelegate : NSTextViewDelegate
		{
			/// <summary>
			/// Set by SetRichText right after the delegate is created; every check below reads it.
			/// </summary>
			AEditRichText m_oRichText;

			public TextDelegate()
				: base()
			{
			}

			public void SetRichText(AEditRichText pRichText)
			{
				m_oRichText = pRichText;
			}

			public override bool ShouldChangeTextInRange(NSTextView textView, NSRange range, string text)
			{
				int start = (int)range.Location;
				int end = (int)(range.Location + range.Length);
				// The copy item is built at the end of the replaced range and carries the styles
				// found there, for TransformText to use.
				IRichTextCopyItem oCopyItem = BuildRichTextChange(text, end);

				if (m_oRichText.RichText == null)
					return false;
				// TransformText may rewrite text, start and end; if it refuses, the view change is
				// refused too and the model is untouched.
				if (m_oRichText.TransformText(false, false, ref text, ref oCopyItem, ref start, ref end))
				{
					// An empty result is a pure deletion of the replaced range. A null result
					// leaves the model alone but still lets the view change go ahead.
					if (string.IsNullOrEmpty(text))
					{
						if (text == string.Empty)
							m_oRichText.RichText.Delete((int)range.Location, (int)range.Length);
					}
					else
					{
						// Every position the new text takes is checked before the model is changed, so a
						// refused edit leaves the model as the view keeps it.
						for (int i = 0; i < text.Length; i++)
						{
							if (!m_oRichText.CanInsertTextAt((int)(range.Location) + i))
								return false;
						}
						m_oRichText.RichText.Delete((int)range.Location, (int)range.Length);
						char[] chars = text.ToCharArray();
						for (int i = 0; i < chars.Length; i++)
						{
							char c = chars[i];
							switch (c)
							{
								// Both line feed and carriage return are stored as '\r' in the
								// model, so either key gives the same line break.
								case (char)10:
								case (char)13:
									{
										c = '\r';
										break;
									}
								default:
									break;
							}
							int loc = (int)(range.Location) + i;
							if (m_oRichText.CanInsertTextAt(loc))
							{
								// Queued styles, if any, go into a new span; otherwise the
								// character is inserted with the styles it picks up at that
								// position.
								if (!InsertCharWithNewStyle(loc, c))
								{
									m_oRichText.RichText.Insert(loc, c);
								}
							}
							else
							{
								// Every position was checked above, before the model was changed,
								// so this is not reached.
								return false;
							}
						}
					}
					if (text != null)
					{
						// The frame is sized for the string the view will hold after this change,
						// because the view has not applied it yet.
						NSString original = new NSString(textView.Value);
						NSString changeText = new NSString(text);
						NSString final = original.Replace(range, changeText);
						textView.Frame = GetAdjustedFreeTextSize(textView, final.ToString());
						m_oRichText.Dirty = true;
					}
					return true;
				}
				return false;
			}

			private bool InsertCharWithNewStyle(int pLocation, char pChar)
			{
				// The queued styles apply only to the next character typed: it gets its own span,
				// every queued style is applied to that span, and the queue is emptied.
				if (m_oRichText.StyleQueue.Count > 0)
				{
					Mirilix.PDF.Fonts.RichText.Elements.AElement parent = m_oRichText.RichText.AddSpan();
					TextElement parentText = parent.Children[0] as TextElement;
					RTChar character = parentText.Add(pChar);
					m_oRichText.RichText.InsertUnsafe(pLocation, character);

					foreach (RichTextStyleItem item in m_oRichText.StyleQueue)
					{
						item.ApplyStyle(parent);
					}
					m_oRichText.StyleQueue.Clear();
					return true;
				}
				return false;
			}

			public CGRect GetAdjustedFreeTextSize(NSTextView pTextView, string pText)
			{
				EditFreeTextRichTextContent editFreeTextContent = m_oRichText as EditFreeTextRichTextContent;
				// Layout is forced first so the used rect reflects the current text.
				pTextView.LayoutManager.EnsureLayoutForTextContainer(pTextView.TextContainer);
				CGRect screenBoundaries = pTextView.LayoutManager.GetUsedRectForTextContainer(pTextView.TextContainer);
				if (editFreeTextContent != null && editFreeTextContent.IsTypeWriter)
				{
					// Each line is measured on its own, and the widest line sets the box width for
					// typewriter text.
					string[] splitLines = pText.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);
					nfloat longestWidth = 0;
					foreach (string line in splitLines)
					{

						CGSize lineSize = new NSString(line).StringSize(pTextView.TypingAttributes);
						if (lineSize.Width > longestWidth)
							longestWidth = lineSize.Width;
					}
					CGSize height = screenBoundaries.Size;
					nfloat typeWriterNewLineHeight = new NSString(pText).StringSize(pTextView.TypingAttributes).Height - splitLines.Length;
                    float borderWidth = Application.AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotation.BorderWidth;
					float borderScaledWidth = Application.AApplicationMac.Core.ActiveDocumentContext.Scale * ((borderWidth)*2);
                    // The width is the widest line plus the inset on both sides plus 12. For
                    // example, a 80-wide line with a 10 inset gives 80 + 20 + 12 = 112. The height
                    // is 12 more than the larger of the laid-out height and the measured string
                    // height less the line count.
                    return new CGRect(
						0,
						0,
						longestWidth + (pTextView.TextContainerInset.Width * 2) + (2 * ((2) * 3)),
						Math.Max(height.Height + 12, typeWriterNewLineHeight + 12));
				}
				else
				{
					CGSize newFrame = screenBoundaries.Size;
					// For other content the width stays as it is, and the height only grows: it is
					// the larger of the current height and the used height plus 12.
					float size = (float)Math.Max(pTextView.Frame.Height, newFrame.Height + 12);
					return new CGRect(0, 0, pTextView.Frame.Width, size);
				}
			}

			/// <summary>
			/// Builds the rich text change item to allow rich text splitting.
			/// </summary>
			/// <param name="pText">P text.</param>
			/// <param name="pPosition">P position.</param>
			private RichTextCopyItem BuildRichTextChange(string pText, int pPosition)
			{
				RichTextCopyItem oCopyItem = null;
				// Returns null when the content does not support rich-text transforms.
				if (m_oRichText.SupportRichTextTransform)
				{
					int iCount = m_oRichText.RichText.Count;
					AElement oElement = null;
					// The styles come from the parent of the element that owns a character. With
					// no characters the body is used. A position at or past the end uses the last
					// character, so appending at the end inherits the styles of the text before
					// it.
					if (iCount == 0)
						oElement = (AElement)m_oRichText.RichText.Body;
					else if (pPosition >= iCount)
						oElement = ((AElement)m_oRichText.RichText[m_oRichText.RichText.Count - 1].Parent).Parent;
					else
					{
						RTChar oRTChar = m_oRichText.RichText[pPosition];
						oElement = ((AElement)oRTChar.Parent).Parent;
					}

					RichTextCopyItem.RichTextCopyItemItem oStylesItem =
						new RichTextCopyItem.RichTextCopyItemItem(pText);
					oStylesItem.Styles = oElement.GetStylesForCopy();
					oCopyItem = new RichTextCopyItem();
					oCopyItem.AddGroup(oStylesItem);
				}
				return oCopyItem;
			}
		}
	}
}
