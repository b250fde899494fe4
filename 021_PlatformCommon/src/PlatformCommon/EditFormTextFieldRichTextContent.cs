/*
 * Edits the rich text of a form text field widget in place. Init takes the input manager's current
 * input annotation and stops when it is not a widget of a text field. Otherwise it shows the
 * editor, copies the field's scroll setting to the text view and applies the forms view policy.
 * The geometry properties work out the editor rectangle from the widget rectangle, swapping width
 * and height for quarter turns. Keystrokes pass through the field's own keystroke processing, and
 * CommitText hands the value to the field with a key that matches how the edit ended.
 */
using System;
using System.Windows.Input;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Cos;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.JavaScript;
using Mirilix.PDF.Forms;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
	public class EditFormTextFieldRichTextContent : AEditRichText
	{
		#region properties

		/// <summary>
		/// Widget being edited. Init sets it, and it stays null when Init returns early. CommitText
		/// checks it for null; the other members read it directly.
		/// </summary>
		private AnnotationWidget m_oWidget;

		#endregion

		#region constructors

		public EditFormTextFieldRichTextContent(string pKey) : base(pKey)
		{			
		}       
        #endregion
		
		#region RedlineMarkup override methods

		/// <summary>
		/// Only the form-filling right is checked; no other security flag affects whether this
		/// editor may run.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return pDocSecurityFlags.CanFillFormFields;
		}

		#endregion

		#region public methods

		public override void Init()
		{
			var documentContext = DocumentCanvas.DocumentContext;
			if (documentContext == null)
				return;

			// The cast gives null for any annotation that is not a widget, and the code just below
			// handles that case.
			m_oWidget = AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation as AnnotationWidget;

			if(m_oWidget == null)
			{
				// The editor is not shown and base.Init is not reached, so nothing was set up for
				// Reset to undo.
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
				return;
			}

			var tfield = m_oWidget.FormField as AcroFormFieldText;
			if (tfield == null)
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
				return;
			}

			// The text view is configured only after ShowEditor. base.Init runs last, after the
			// platform policy has set the view up for forms.
			ShowEditor(m_oWidget);

			m_oTextInputView.DoNotScroll = tfield.DoNotScroll;

			PlatformPolicy.SetupViewForForms (m_oTextInputView);
			
			base.Init();
		}

		public override void Reset()
		{
			base.Reset();
		}

		#endregion

		#region properties
		public override bool isFormTextFieldInteraction
		{
			get {
				return true;
			}
		}
		protected override Annotation Annotation
		{
			get {
				return m_oWidget;
			}
		}       

		/// <summary>
		/// The angle is the page rotation plus the widget orientation, modulo 360. For 90 or 270
		/// the width and height are swapped about the same center. Example: a 100x20 rectangle at
		/// (0,0) has center (50,10), so it becomes (40,-40,20,100). A sum such as 270+90 wraps to 0
		/// and keeps the rectangle.
		/// </summary>
		public override BBRectangleF TextArea
		{
			get {                
				var origRect = m_oWidget.RectangleF;                
				switch ((m_oWidget.Page.Rotate + m_oWidget.Orientation) % 360)
                {
					case 90:
					case 270:
						var center = origRect.FindCenter();
						float origWidth = origRect.Height;
						float origHeight = origRect.Width;
						return new BBRectangleF(
                            center.X - origWidth / 2,
                            center.Y - origHeight / 2,
                            origWidth,
                            origHeight);
                }
				return origRect;
			}
		}

		public override BBRectangleF RectangleF
		{
			get {                
				var page = AApplicationBase.Core.ActiveDocumentContext.ActivePage;
				if (page == null) {
					return BBRectangleF.Empty;
				}

                // Accommodate rotated annotations and pages
				var size = GetPreferredSize();
				float width;
				float height;
				// Default sits with case 180, so 0 and any angle that is not a quarter turn keep
				// the preferred size as it is.
				switch (page.Rotate % 360)
                {
					default:
					case 180:									
						width = size.Width;
						height = size.Height;
						break;                        
					case 90:
					case 270:
						width = size.Height;
						height = size.Width;
						break;
				}

                // We can extends this annotation for multi-line or when the text is longer                
				var annRect = TextArea;
				width = System.Math.Max(width, annRect.Width);
				// Example at rotation 0: a preferred size of 150x40 with a 100x20 text area gives
				// 150x20 for a single-line field and 150x40 for a multiline one.
				height = RichText.Multiline ? System.Math.Max(height, annRect.Height) : annRect.Height;

				// The size is swapped back so the result matches the page's orientation again; the
				// origin is always (0,0).
				switch (page.Rotate % 360)
                {
					default:
					case 180:
						return new BBRectangleF(0, 0, width, height);
					case 90:
					case 270:
						return new BBRectangleF(0, 0, height, width);
				}
			}
		}

		/// <summary>
		/// Gives null when the widget's field is not a text field.
		/// </summary>
		public override PDFRichText RichText
		{
			get {
				var rt = m_oWidget.FormField as AcroFormFieldText;
				if (rt != null)
					return rt.RichText;
				return null;
			}
		}

		public override bool CommitText()
		{			
			// Dirty is cleared before anything else, so it is false afterward even when there is
			// no widget or SetValue fails.
			Dirty = false;
			if (m_oWidget != null) {
				var commitKey = CommitKeyEnu.Mouse;
				// Any commit mode other than Enter or Tab commits as Mouse.
				switch (m_eCommitMode)
                {
					case CommitModeEnu.Mouse: commitKey = CommitKeyEnu.Mouse; break;
					case CommitModeEnu.Enter: commitKey = CommitKeyEnu.Enter; break;
					case CommitModeEnu.Tab: commitKey = CommitKeyEnu.Tab; break;
				}
				var formField = m_oWidget.FormField as AcroFormFieldText;
				bool ret=formField.SetValue(commitKey);

                return ret;
			}
			return false;
		}
		/// <summary>
		/// The current flat text goes to the field's keystroke processing, plus a copy of the rich
		/// text only when SupportRichTextTransform is set. The field can rewrite the text, the rich
		/// content and the selection through the ref parameters. Its return value is the result.
		/// </summary>
		public override bool TransformText(bool pShift, bool pCtrl, ref string pText, ref IRichTextCopyItem pRichText, ref int pSelStart, ref int pSelEnd)
        {
			var tfield = (AcroFormFieldText)m_oWidget.FormField;

			string oldText = RichText.GetFlatText();
			IRichTextCopyItem oldRichText = null;
            if (SupportRichTextTransform)
            {
               oldRichText = RichText.Copy();
            }
			string change = string.Empty;
            // The flag is set before every keystroke and is not reset here.
            JSField.DELAY_FOCUS=true;
            return tfield.ProcessKeystroke(oldText, oldRichText, CommitKeyEnu.None, pShift, pCtrl, ref pText, ref change, ref pRichText, ref pSelStart, ref pSelEnd);
		}
        public override BBColor InteriorColor
		{
			get {
				var color = m_oWidget.BackgroundColor;
				// A transparent widget background is shown as white.
				if (Annotation.IsColorTransparent (color))
					color = BBColor.White;
				return color;
			}
		}

		public override ARTRenderer.DisplayModeEnu DisplayMode
		{
			get
			{
				return ARTRenderer.DisplayModeEnu.FormField;
			}
		}

		public override ARTRenderer.WordWrapModeEnu WordWrapMode
		{
			get
			{
				return ARTRenderer.WordWrapModeEnu.Word;
			}
		}
        /// <summary>
        /// A click that lands on any widget of the active page is compared in screen coordinates.
        /// That includes the widget being edited. Such a click is passed to the input manager as
        /// new input; any other click goes to the base handler. Focus is cleared in both cases.
        /// </summary>
        protected override void CallRootMouseDown(BBMouseEventArgs e, Annotation pAnnotation)
        {
            var canvas = DocumentCanvas;
            IDocumentContextCore dc = canvas.DocumentContext;
            Page page = dc.ActivePage;

            bool inside = false;
            foreach(var n in page.Annotations)
            {
                var w = n as AnnotationWidget;
                if(w != null)
                {
                    var ar = canvas.PDFToScreen(dc.GetAnnotationRect(w));
                    if(ar.Contains(e.Location))
                    {
                        inside = true;
                        break;
                    }
                }
            }
            dc.ClearFocusedAnnotation();
            if(inside)
            {
                AApplicationBase.Core.InputManagerInterface.InputDown(e.Location);
            }
            else 
            {
                base.CallRootMouseDown(e, pAnnotation);
            }
        }
        protected override void UpdateTextViewFrame()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                BBRectangleF screenFrame = ScreenTextArea;
                // Coordinates are truncated to whole points, with no margin added around the
                // field.
                screenFrame.X = (int)screenFrame.X;
                screenFrame.Y = (int)screenFrame.Y;

                SetTextViewFrame(screenFrame);
            }, false);
        }
        /// <summary>
        /// A positive MaxLen allows insertion only at positions below it. For example, MaxLen 5
        /// allows 0 to 4 and refuses 5. A MaxLen of zero or less means no limit.
        /// </summary>
        public override bool CanInsertTextAt(int pPosition)
        {
            var text_field = m_oWidget.FormField as AcroFormFieldText;
            if(text_field.MaxLen > 0)
            {
                return text_field.MaxLen > pPosition;
            }
            return true;
        }
        #endregion

    }
}
