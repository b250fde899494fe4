/*
 * Provides an AppKit text view that edits an annotation's or text field's rich text model, plus a
 * "+" button that inserts dynamic-text tokens into it. EditingStarted loads the model's flat text,
 * styles it from the model, then installs a TextDelegate. From then on, each edit goes through
 * TextDelegate.ShouldChangeTextInRange, which writes the change into the model first and resizes
 * the view. DidChangeText afterwards restyles the edited characters. EditingEnded commits dirty
 * text and returns the input manager to its default interaction, and the Frame setter keeps the
 * superview the same size as the view.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CoreText;
using System.Drawing;
using System.IO;
using CoreGraphics;
using Mirilix.Apple.PDF;
using Mirilix.PDF;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Type1.Standard14;
using Mirilix.PDF.Util;
using PlatformCommon;
using Mac.Common;
using Mirilix.Core.Framework.DocumentView;
using Mac.Common.Application;
using Mirilix.PDF.Forms;
using System.Runtime.CompilerServices;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Graphics;

namespace Mac.Common
{
	#region Deprecated
	/// <summary>
	/// Text view whose character attributes are always rebuilt from EditRichText, so the model, not
	/// the view's own styling, decides how text looks.
	/// </summary>
	internal class LegacyTextView : NSTextView
	{
		/// <summary>
		/// Last rounded frame applied; the Frame setter compares against it so the view and
		/// superview are only touched when the rounded size or position really changes.
		/// </summary>
		private CGRect m_rFrame;

		/// <summary>
		/// Receives the view's frame converted to PDF coordinates after every key release and when
		/// the view takes focus.
		/// </summary>
		private LegacyMacTextInputView m_oParent;

		public bool DoNotScroll { get; set; }

		/// <summary>
		/// Yields null unless the delegate is a TextDelegate, which EditingStarted installs.
		/// </summary>
		private TextDelegate _textDelegate
		{
			get
			{
				return Delegate as TextDelegate;
			}
		}

		/// <summary>
		/// Spell-check settings start from the stored preferences; because the setters below are
		/// overridden, these assignments also write the same values back to the preferences.
		/// </summary>
		public LegacyTextView(CGRect pFrame, LegacyMacTextInputView pParent) : base(pFrame)
		{
			UsesFontPanel = false;
			RichText = true;

			// for rich text view
			m_oParent = pParent;

			AutomaticQuoteSubstitutionEnabled = false;
			ContinuousSpellCheckingEnabled = ApplePreferences.Keg.SpellingEnableSpellCheck;
			AutomaticSpellingCorrectionEnabled = ApplePreferences.Keg.AutoCorrectSpelling;
		}

		/// <summary>
		/// Tab first commits the edit and then forwards the event to the application's input
		/// manager, so it moves on instead of inserting a tab character; every other key gets
		/// normal text handling.
		/// </summary>
		public override void KeyDown(NSEvent e)
		{
			// Tab key
			if (e.KeyCode == 48)
			{
				this.EditingEnded();
				AApplicationMac.Core.InputManager.KeyDown(e);
			}
			else
			{
				base.KeyDown(e);
			}
		}

		/// <summary>
		/// Any assignment, including one made from the text view's own context menu, is persisted
		/// to the shared spell-check preference.
		/// </summary>
		public override bool ContinuousSpellCheckingEnabled
		{
			get
			{
				return base.ContinuousSpellCheckingEnabled;
			}
			set
			{
				base.ContinuousSpellCheckingEnabled = value;
				ApplePreferences.Keg.SpellingEnableSpellCheck = value;
			}
		}

		/// <summary>
		/// Mirrors the spell-check override: changes to auto-correction are stored in preferences
		/// as they happen.
		/// </summary>
		public override bool AutomaticSpellingCorrectionEnabled
		{
			get
			{
				return base.AutomaticSpellingCorrectionEnabled;
			}
			set
			{
				base.AutomaticSpellingCorrectionEnabled = value;
				ApplePreferences.Keg.AutoCorrectSpelling = value;
			}
		}

		/// <summary>
		/// After each key the current screen frame is mapped into PDF space and handed to the
		/// parent view.
		/// </summary>
		public override void KeyUp(NSEvent e)
		{
			base.KeyUp(e);

			m_oParent.PDFTextArea = this.EditRichText.DocumentCanvas.ScreenToPDF(Frame.ToBBRectF());
		}

		/// <summary>
		/// The frame is resized to fit the model's text before focus is taken, so the reported PDF
		/// area matches what will be shown.
		/// </summary>
		public override bool BecomeFirstResponder()
		{
			Frame = _textDelegate.GetAdjustedFreeTextSize(this, this.GetText());
			m_oParent.PDFTextArea = this.EditRichText.DocumentCanvas.ScreenToPDF(Frame.ToBBRectF());

			return base.BecomeFirstResponder();
		}

		/// <summary>
		/// Inset is scale × (margin + border width) + 6 on both axes; with scale 2, no body margin,
		/// margin 5 and border 1 it is 2 × (5 + 1) + 6 = 18. Leader-line content uses 0 as its
		/// fallback margin, and nothing changes when no annotation is active.
		/// </summary>
		public void SetInsets()
		{
			float pMargin = ((EditRichText is EditLeaderLineRichTextContent) ? 0 : 5);

			var activeAnnotation = AApplicationMac.Core.ActiveDocumentContext.ActiveAnnotation;

			if (activeAnnotation != null)
			{
				float pBorderWidth = activeAnnotation.BorderWidth;
				float borderMargin = EditRichText.RichText.Body.MarginSet ? EditRichText.RichText.Body.Margin : pMargin;
				float lMargin = AApplicationMac.Core.ActiveDocumentContext.Scale * (borderMargin + pBorderWidth) + 6;
				TextContainerInset = new CGSize(lMargin, lMargin);
			}
		}


		/// <summary>
		/// Three distinct parts of this method:
		/// 1. The characters are set to the value of the AnnotationMarkup.RichText FlatText
		/// 2. Default font props are set.
		/// 3. The "per region" properties are set (or "stylized") based on the backing AnnotationMarkup.
		/// </summary>
		public void SetTextProperties()
		{
			// Saved so the caret position is put back after Value may be replaced below.
			NSRange lSelectedRange = SelectedRange;

			var text = this.GetText();

			// Value is only reassigned when it differs from the model's flat text.
			if ((Value != text))
			{
				this.Value = this.GetText();
			}

			SetSelectedRange(lSelectedRange);
			this.SetUpDefaultTextProperties();

			// Empty text gets no styling; otherwise either one auto-fitted font is chosen or each
			// model character gets its own attributes, which relies on view and model sharing
			// character positions.
			if (!string.IsNullOrEmpty(Value))
			{
				if (EditRichText.RichText.AutoFontSize)
				{
					this.SetAutoSizeFontProperties();
				}
				else
				{
					for (int i = 0; i < EditRichText.RichText.Count; ++i)
					{
						this.SetStyleForRange(new NSRange(i, 1));
					}
				}
			}
		}

		/// <summary>
		/// Grows the font one point at a time starting from 1, keeping the current font name. It
		/// stops once the laid-out height exceeds the measured string height or reaches the frame
		/// height, then steps back one size. For example, if the loop exits at 14, size 13 is kept.
		/// </summary>
		private void SetAutoSizeFontProperties()
		{
			int fontSize = 1;
			Font = NSFont.FromFontName(Font.FontName, fontSize);

			// Forces layout so the used rectangle reflects the font just assigned.
			LayoutManager.GetGlyphRange(TextContainer);
			var textBounds = LayoutManager.GetUsedRectForTextContainer(TextContainer).Height;

			NSString str = new NSString(Value);
			NSDictionary attributeDictionary = NSDictionary.FromObjectAndKey(Font, NSStringAttributeKey.Font);
			var stringBounds = str.StringSize(attributeDictionary).Height;

			while (textBounds <= stringBounds && textBounds < Frame.Height)
			{
				fontSize++;
				Font = NSFont.FromFontName(Font.FontName, fontSize);
				LayoutManager.GetGlyphRange(TextContainer);
				textBounds = LayoutManager.GetUsedRectForTextContainer(TextContainer).Height;

				attributeDictionary = NSDictionary.FromObjectAndKey(Font, NSStringAttributeKey.Font);
				stringBounds = str.StringSize(attributeDictionary).Height;
			}

			Font = NSFont.FromFontName(Font.FontName, fontSize - 1);
		}

		/// <summary>
		/// For each index, reads that character's parent TextElement and builds font, colour,
		/// underline, strikethrough, alignment and superscript attributes from it. The range must
		/// lie within both the model and the text storage.
		/// </summary>
		public void SetStyleForRange(NSRange pRange)
		{
			for (int index = (int)pRange.Location; index < pRange.Length + pRange.Location; ++index)
			{
				TextElement element = this.EditRichText.RichText[index].Parent;

				NSColor color = NSColor.FromCGColor(element.Color.ToCGColor());
				
				// Create a paragraph style.
				NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle();
				paragraphStyle.Alignment = this.GetTextAlignment(element.Justification);

				// Superscript wins when both flags are set: +1 raises, -1 lowers, 0 leaves the
				// baseline.
				int superScriptValue = element.Superscript ? 1 : (element.Subscript ? -1 : 0);

				// Create a dictionary of text attributes. Set font and color.
				NSDictionary attributes = NSDictionary.FromObjectsAndKeys(
											new object[] { GetFont(element.FontFamily, element.FontStyle, element.FontSize), color, GetUnderLineStyle(element.Underline),
													GetUnderLineStyle(element.LineThrough), paragraphStyle, superScriptValue },
											new object[] { NSStringAttributeKey.Font, NSStringAttributeKey.ForegroundColor, NSStringAttributeKey.UnderlineStyle,
													NSStringAttributeKey.StrikethroughStyle, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.Superscript }
							);

				// Now set the text storage attributes for the range.
				NSRange textRange = new NSRange(index, 1);

				TextStorage.AddAttributes(attributes, textRange);
			}
		}

		/// <summary>
		/// Any justification other than Center, Left or Right falls back to left alignment.
		/// </summary>
		private NSTextAlignment GetTextAlignment(Mirilix.Types.Core.Enums.HorizontalAlignmentEnum pJustification)
		{
			switch (pJustification)
			{
				case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center:
					return NSTextAlignment.Center;
				case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left:
					return NSTextAlignment.Left;
				case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right:
					return NSTextAlignment.Right;
				default:
					return NSTextAlignment.Left;
			}
		}

		/// <summary>
		/// Shared by underline and strikethrough, since both are simple on/off flags in the model.
		/// </summary>
		private NSUnderlineStyle GetUnderLineStyle(bool pUnderlined)
		{
			if (pUnderlined)
			{
				return NSUnderlineStyle.Single;
			}
			else
			{
				return NSUnderlineStyle.None;
			}
		}

		/// <summary>
		/// Applies the model's default font and colour. The interior colour becomes the background
		/// unless it is fully transparent. In that case the background is white, or gray when the
		/// text is white so it stays readable. IsTextWhite reads the TextColor set just above, so
		/// that assignment must come first.
		/// </summary>
		private void SetUpDefaultTextProperties()
		{
			var defaultFontItem = EditRichText.RichText.GetDefaultFontItem(false);
			Font = GetFont(defaultFontItem.FamilyName, GetFontStyle(defaultFontItem.Bold, defaultFontItem.Italic), EditRichText.RichText.DefaultFontSize);
			TextColor = NSColor.FromCGColor(EditRichText.RichText.DefaultColor.ToCGColor());

			NSColor interiorColor = NSColor.FromCGColor(EditRichText.InteriorColor.ToCGColor());
			if (interiorColor.AlphaComponent == 0)
			{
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
				BackgroundColor = interiorColor;
			}
		}

		/// <summary>
		/// Combines the two booleans into flags; neither set gives None.
		/// </summary>
		private Standard14.FontStyleEnu GetFontStyle(bool pBold, bool pItalic)
		{
			Standard14.FontStyleEnu fontStyle = Standard14.FontStyleEnu.None;

			if (pBold)
			{
				fontStyle |= Standard14.FontStyleEnu.Bold;
			}
			if (pItalic)
			{
				fontStyle |= Standard14.FontStyleEnu.Italic;
			}

			return fontStyle;
		}

		/// <summary>
		/// With no flags it asks for Unitalic | Unbold, an explicitly upright regular face; both
		/// flags give Bold | Italic.
		/// </summary>
		private NSFontTraitMask GetFontTraits(Standard14.FontStyleEnu pFontStyle)
		{
			NSFontTraitMask enumTrueMask = NSFontTraitMask.Unitalic | NSFontTraitMask.Unbold;

			if (pFontStyle.HasFlag(Standard14.FontStyleEnu.Italic) && pFontStyle.HasFlag(Standard14.FontStyleEnu.Bold))
			{
				enumTrueMask = NSFontTraitMask.Bold | NSFontTraitMask.Italic;
			}
			else if ((pFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold)
			{
				enumTrueMask = NSFontTraitMask.Bold;
			}
			else if ((pFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic)
			{
				enumTrueMask = NSFontTraitMask.Italic;
			}

			return enumTrueMask;
		}

		/// <summary>
		/// The model size is in document units and is multiplied by the current scale and rounded,
		/// e.g. 12 at scale 1.5 gives 18. When the family lookup returns null, the system font of
		/// that size is used.
		/// </summary>
		private NSFont GetFont(string pFamilyName, Standard14.FontStyleEnu pFontStyle, float pFontSize)
		{
			float fontSize = pFontSize * AApplicationMac.Core.ActiveDocumentContext.Scale;
			NSFont font = NSFontManager.SharedFontManager.FontWithFamily(pFamilyName, GetFontTraits(pFontStyle), 0, (float)Math.Round(fontSize));

			if (font == null)
			{
				font = NSFont.SystemFontOfSize((float)Math.Round(fontSize));
			}

			return font;
		}

		private bool IsTextWhite()
		{
			return this.TextColor.Equals(NSColor.White);
		}

		/// <summary>
		/// Model being edited; it must be set before EditingStarted or any styling call, all of
		/// which dereference it.
		/// </summary>
		public AEditRichText EditRichText { get; set; }

		/// <summary>
		/// The text is inserted and styled before the TextDelegate is installed, so this initial
		/// insertion is not routed through ShouldChangeTextInRange and written into the model a
		/// second time. Insets come last because they read the active annotation.
		/// </summary>
		public void EditingStarted()
		{
			this.InsertText(new NSString(GetText()));
			SetTextProperties();
			this.Delegate = new TextDelegate();
			this._textDelegate.SetRichText(this.EditRichText);
			SetInsets();
		}

		/// <summary>
		/// Markup annotations supply their own rich text; widgets supply their text field's rich
		/// text. Any other host, or a field without rich text, yields an empty string.
		/// </summary>
		private string GetText()
		{
			var text = String.Empty;
			var annMarkup = this.EditRichText.RichText.Host as AnnotationMarkup;
			if (annMarkup != null)
			{
				text = annMarkup.RichText.GetFlatText();
			}
			var annWidget = this.EditRichText.RichText.Host as AnnotationWidget;
			if (annWidget != null)
			{
				var field = annWidget.FormField as AcroFormFieldText;
				if (field != null && field.RichText != null)
				{
					text = field.RichText.GetFlatText();
				}
			}
			return text;
		}

		/// <summary>
		/// Interprets the esc key. Exhiting editing state.
		/// </summary>
		/// <param name="pObject">P object.</param>
		[Export("cancelOperation:")]
		public void CancelOperation(NSObject pObject)
		{
			EditingEnded();
		}

		/// <summary>
		/// Ending the editing. We are committing any dirty text first.
		/// </summary>
		public void EditingEnded()
		{
			try
			{
				if (EditRichText.Dirty)
				{
					EditRichText.CommitText();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				IInputManager lMgr = AApplicationMac.Core.InputManager;

				if (lMgr.CurrentInteraction is AEditRichText)
				{
					lMgr.SetDefaultInteraction();
				}
			}
		}

		/// <summary>
		/// The setter rounds first, ignores unchanged frames and resizes the superview to the same
		/// width and height while keeping its origin. This means a superview must exist whenever
		/// the frame changes.
		/// </summary>
		public override CGRect Frame
		{
			get
			{
				return base.Frame;
			}
			set
			{
				value = Round(value);
				if (m_rFrame != value)
				{
					m_rFrame = value;
					base.Frame = value;
					this.Superview.Frame = new CGRect(Superview.Frame.X, Superview.Frame.Y, value.Width, value.Height);
				}
			}
		}

		/// <summary>
		/// Math.Round rounds halves to even: (10.4, 3.6, 100.5, 20.2) becomes (10, 4, 100, 20).
		/// </summary>
		public static CGRect Round(CGRect pRect)
		{
			return new CGRect((float)Math.Round(pRect.X), (float)Math.Round(pRect.Y), (float)Math.Round(pRect.Width), (float)Math.Round(pRect.Height));
		}

		/// <summary>
		/// The restyled range starts one character before the selection so the character just
		/// typed, which now sits left of the caret, gets the model's attributes. For example, caret
		/// 5 with length 0 gives range (4, 1), and caret 0 gives (0, 0), so nothing is restyled.
		/// </summary>
		public override void DidChangeText()
		{
			if (EditRichText.RichText.AutoFontSize)
			{
				SetAutoSizeFontProperties();
			}
			else
			{
				int indexAdjustment = SelectedRange.Location > 0 ? 1 : 0;
				var range = new NSRange(SelectedRange.Location - indexAdjustment, SelectedRange.Length + indexAdjustment);
				SetStyleForRange(range);
			}
			base.DidChangeText();
		}

		//
		// Private class definitions
		//
		class TextDelegate : NSTextViewDelegate
		{
			/// <summary>
			/// Model set by SetRichText; edits cannot be mirrored before that call.
			/// </summary>
			private AEditRichText m_oRichText;

			public TextDelegate()
			{
			}

			public void SetRichText(AEditRichText pRichText)
			{
				this.m_oRichText = pRichText;
			}

			/// <summary>
			/// TransformText may rewrite the text, copy item and bounds; only when it accepts are
			/// the model and frame updated. A null text returns true without touching the model,
			/// while an empty text is a pure deletion.
			/// </summary>
			public override bool ShouldChangeTextInRange(NSTextView textView, NSRange range, string text)
			{
				var start = (int)range.Location;
				var end = (int)(range.Location + range.Length);

				IRichTextCopyItem item = this.BuildRichTextChange(text, end);

				if (m_oRichText.RichText == null)
				{
					return false;
				}

				// Check text before manipulating.
				if (m_oRichText.TransformText(false, false, ref text, ref item, ref start, ref end))
				{
					if (string.IsNullOrEmpty(text))
					{
						if (text == string.Empty)
						{
							this.m_oRichText.RichText.Delete((int)range.Location, (int)range.Length, false);
						}
					}
					else
					{
						// Deletes has to be done first. Otherwise the caret will become decapitated.
						this.m_oRichText.RichText.Delete((int)range.Location, (int)range.Length, false);

						// Characters are added one at a time, and both '\n' and '\r' are stored as
						// '\r' in the model. A position that refuses insertion makes the whole
						// change return false.
						var count = text.ToCharArray();
						for (int index = 0; index < count.Length; index++)
						{
							char currentChar = count[index];

							var asciiCode = currentChar;
							if (this.m_oRichText.CanInsertTextAt((int)range.Location + index))
							{
								char insertChar = currentChar;
								if (asciiCode == '\n' || asciiCode == '\r')
								{
									insertChar = '\r';
								}
								// Only the first character can consume queued styles, because the
								// queue is cleared once used; the rest are plain inserts.
								if (!InsertCharWithNewStyle((int)range.Location + index, insertChar))
								{
									this.m_oRichText.RichText.Insert((int)range.Location + index, insertChar, false);
								}
							}
							else
							{
								return false;
							}
						}
					}

					// The size is measured on the text as it will look after the replacement,
					// since the view has not applied it yet. Dirty makes EditingEnded commit.
					if (text != null)
					{
						var oldText = new NSString(textView.Value);
						var newInsert = new NSString(text);
						NSString newString = oldText.Replace(range, newInsert);

						textView.Frame = GetAdjustedFreeTextSize(textView, newString.ToString());
						this.m_oRichText.Dirty = true;
					}
					return true;
				}

				return false;
			}

			/// <summary>
			/// For typewriter free text, width is the widest line plus two insets plus 12, e.g.
			/// lines of 80 and 120 with inset 18 give 168. Height is the larger of the used height
			/// + 12 and the measured height − line count + 12. Other content keeps its width and
			/// only grows in height to the used height + 12.
			/// </summary>
			public CGRect GetAdjustedFreeTextSize(NSTextView pTextView, string pText)
			{
				EditFreeTextRichTextContent editFreeTextRichTextContent = this.m_oRichText as EditFreeTextRichTextContent;

				pTextView.LayoutManager.EnsureLayoutForTextContainer(pTextView.TextContainer);
				CGRect bounds = pTextView.LayoutManager.GetUsedRectForTextContainer(pTextView.TextContainer);


				if (editFreeTextRichTextContent != null && editFreeTextRichTextContent.IsTypeWriter)
				{
					string[] splitString = pText.Split(new string[] { "\n", "\r" }, StringSplitOptions.None);

					// Find out which string is the longest.
					nfloat width = 0;
					foreach (var strItem in splitString)
					{
						NSString str = new NSString(strItem);

						CGSize stringBounds = str.StringSize(pTextView.TypingAttributes);

						if (stringBounds.Width > width)
						{
							width = stringBounds.Width;
						}
					}

					var textViewSize = bounds.Size;

					CGSize stringSize = new NSString(pText).StringSize(pTextView.TypingAttributes);
					var heightratio = stringSize.Height - splitString.Length;

					var inset = pTextView.TextContainerInset;
					var height = (nfloat)Math.Max(textViewSize.Height + 12, heightratio + 12);

					return new CGRect(0, 0, width + inset.Width * 2 + 2 * 6, height);
				}
				var textBounds = bounds.Size;

				var height1 = (float)Math.Max(pTextView.Frame.Height, textBounds.Height + 12);

				return new CGRect(0, 0, pTextView.Frame.Width, height1);
			}

			/// <summary>
			/// With pending styles, the character goes into a new span that receives each queued
			/// style, and the queue is emptied. Otherwise it returns false so the caller inserts
			/// plainly.
			/// </summary>
			private bool InsertCharWithNewStyle(int pLocation, char pChar)
			{
				if (m_oRichText.StyleQueue.Count > 0)
				{
					AElement lSpan = m_oRichText.RichText.AddSpan();
					RTChar lChar = (lSpan.Children[0] as TextElement).Add(pChar);
					m_oRichText.RichText.InsertUnsafe(pLocation, lChar, false);

					foreach (RichTextStyleItem item in m_oRichText.StyleQueue)
					{
						item.ApplyStyle(lSpan);
					}

					m_oRichText.StyleQueue.Clear();

					return true;
				}
				else
				{
					return false;
				}
			}

			/// <summary>
			/// Returns null when rich-text transforms are unsupported. Styles come from the body
			/// when the text is empty, from the last character's grandparent when inserting at or
			/// past the end, and otherwise from the grandparent of the character at pPosition.
			/// </summary>
			private RichTextCopyItem BuildRichTextChange(string pText, int pPosition)
			{
				RichTextCopyItem item = null;

				if (this.m_oRichText.SupportRichTextTransform)
				{
					int length = this.m_oRichText.RichText.Count;
					AElement parentForInsertedChars = null;

					if (length == 0)
					{
						parentForInsertedChars = this.m_oRichText.RichText.Body;
					}
					else if (pPosition >= length)
					{
						parentForInsertedChars = this.m_oRichText.RichText[this.m_oRichText.RichText.Count - 1].Parent.Parent;
					}
					else
					{
						parentForInsertedChars = this.m_oRichText.RichText[pPosition].Parent.Parent;
					}

					RichTextCopyItem.RichTextCopyItemItem itemItem = new RichTextCopyItem.RichTextCopyItemItem(pText);
					itemItem.Styles = parentForInsertedChars.GetStylesForCopy();

					item = new RichTextCopyItem();
					item.AddGroup(itemItem);
				}

				return item;
			}
		}
	}

	/// <summary>
	/// Square "+" button whose menu inserts fixed &amp;[...] tokens into the linked text view.
	/// </summary>
	internal class LegacyMacDynamicTextButton : NSButton
	{
		private NativeMenu _dynamicOptions;
		private LegacyTextView _textView;

		public LegacyMacDynamicTextButton(LegacyTextView pTextView)
		{
			_textView = pTextView;
			this.Initialize();
		}

		private void Initialize()
		{
			this.BezelStyle = NSBezelStyle.RegularSquare;
			this.Activated += (sender, e) => ToggleMenu();
			this.Title = "+";
			this.SizeToFit();

			// Each item inserts its token through InsertText, so it enters the view like typed
			// text and reaches the delegate; nothing is inserted when the view is null.
			_dynamicOptions = new NativeMenu(string.Empty);
			_dynamicOptions.AddMenuItem(new NativeMenuItem("User", null, delegate
			{
				_textView?.InsertText(new NSString("&[User]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("File", null, delegate
			{
				_textView?.InsertText(new NSString("&[File]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("File Without Extension", null, delegate
			{
				_textView?.InsertText(new NSString("&[FileNoExt]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Path", null, delegate
			{
				_textView?.InsertText(new NSString("&[Path]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Date", null, delegate
			{
				_textView?.InsertText(new NSString("&[Date]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Time", null, delegate
			{
				_textView?.InsertText(new NSString("&[Time]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Day", null, delegate
			{
				_textView?.InsertText(new NSString("&[dd]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Month (2 Digit)", null, delegate
			{
				_textView?.InsertText(new NSString("&[mm]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Month (3 Letter Abbreviation)", null, delegate
			{
				_textView?.InsertText(new NSString("&[mmm]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Month (Full Name)", null, delegate
			{
				_textView?.InsertText(new NSString("&[mmmm]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Year (2 Digit)", null, delegate
			{
				_textView?.InsertText(new NSString("&[yy]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Year (4 Digit)", null, delegate
			{
				_textView?.InsertText(new NSString("&[yyyy]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Hour", null, delegate
			{
				_textView?.InsertText(new NSString("&[HH]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Minutes", null, delegate
			{
				_textView?.InsertText(new NSString("&[MM]"));
			}, (string)null));
			_dynamicOptions.AddMenuItem(new NativeMenuItem("Seconds", null, delegate
			{
				_textView?.InsertText(new NSString("&[SS]"));
			}, (string)null));
		}


		/// <summary>
		/// The menu anchor is a square whose sides both use the button's width.
		/// </summary>
		private void ToggleMenu()
		{
			var bounds = new BBRectangleF(0, 0, (float)this.Frame.Width, (float)this.Frame.Width);
			_dynamicOptions.BBMenu.Show(bounds, this);
		}
	}
	#endregion
}
