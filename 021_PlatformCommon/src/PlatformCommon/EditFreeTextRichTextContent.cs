/*
 * Edits the rich text of a free text annotation, including the typewriter kind. Init takes the
 * current input annotation, marks it Moving and Editing, and records whether it is a typewriter.
 * That flag then selects the color, border, wrapping and sizing. TextArea builds the edit
 * rectangle by shifting the annotation rectangle through its AA matrix and growing it to the
 * preferred text size. CommitText resizes the annotation, writes the flat text into it and
 * rebuilds it. Reset clears the flags. It then either deletes an unchanged, empty typewriter box
 * as one undo batch or makes the annotation active again.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using static Mirilix.Framework.Redline;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    public class EditFreeTextRichTextContent : AEditRichText
    {
        private enum DynamicButtonStateEnum
        {
            Normal,
            Hover,
            Pressed,
        }

        #region properties

        /// <summary>
        /// Annotation being edited. It is null before Init and after Reset, and Reset uses that
        /// null to tell that nothing was started.
        /// </summary>
        private AnnotationFreeText m_oAnnotationFreeText;

        /// <summary>
        /// Set in Init from the annotation's free text type, and read by most of the appearance and
        /// sizing members.
        /// </summary>
        private bool m_bTypeWriter;
        
        #region constants

        /// <summary>
        /// Padding added on every side of the screen frame, and taken back off the preferred size
        /// when a typewriter box is committed.
        /// </summary>
        private const int GADGET_MARGIN = 6;
        private const int TEXT_MARGIN = 2;
        private const int ACTIVE_BORDER = 2;
        private const int BUTTON_SIZE = 20;

        #endregion

        #endregion

        #region constructors

        public EditFreeTextRichTextContent(string pKey) : base(pKey)
        {
            m_oAnnotationFreeText = null;
            m_bTypeWriter = false;
        }

        #endregion
        
        #region RedlineMarkup override methods

        /// <summary>
        /// Empty override, so a request for properties does nothing while this editor is active.
        /// </summary>
        public override void ShowProperties()
        {
        }

        public bool IsTypeWriter
        {
            get {
                return m_bTypeWriter;
            }
        }
        /// <summary>
        /// Empty override, so Tab is ignored by this editor.
        /// </summary>
        protected override void OnTabKey(bool pShift, bool pCTRL)
        {
        }
        #endregion

        #region public methods

        public override void Init()
        {
			var documentContext = DocumentCanvas.DocumentContext;
			if (documentContext == null)
				return;

            //This will initialize references to the Active page, ObjectKit
            //and related objects
            m_oAnnotationFreeText =
                AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation as AnnotationFreeText;
            if(m_oAnnotationFreeText == null)
            {
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
                return;
            }

            //Track the changes being made to the object AFTER getting the CurrentObject in this class.
            m_oAnnotationFreeText.Moving = true;
            m_oAnnotationFreeText.Editing = true;

            // Computed after the flags are set and before base.Init, so the base setup can already
            // see the typewriter mode.
            m_bTypeWriter = m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter;

            base.Init();
        }

        public override void Reset()
        {
            // Init returned early (no document context or no free text), so nothing was started.
            if (m_oAnnotationFreeText == null)
                return;

            // Read before base.Reset, so the decision uses Dirty and the text length as they stood
            // while editing.
            bool deleteMarkupOnReset = DeleteMarkupOnReset;

            base.Reset();

            if (m_oAnnotationFreeText != null)
            {
                m_oAnnotationFreeText.Moving = false;
                m_oAnnotationFreeText.Editing = false;

                if (deleteMarkupOnReset)
                {
                    IDocumentContextCore documentContext = DocumentCanvas.DocumentContext;
                    if (documentContext != null)
                    {
                        Page page = m_oAnnotationFreeText.Page;
                        Document doc = page.Document;
                        try
                        {
                            // The undo entry is labelled with the annotation's display text. Begin
                            // and End bracket the deletion as one batch, and finally makes sure
                            // End runs even if Delete throws.
                            string undoMessage = "Delete " + m_oAnnotationFreeText.DisplayText;

                            Redline.Core.BatchAnnotationManager.Begin(doc, undoMessage);
                            
                            page.Annotations.Delete(m_oAnnotationFreeText, false);

                            // Both references are cleared so that neither the document nor the
                            // input manager keeps pointing at the deleted annotation.
                            documentContext.ActiveAnnotation = null;
                            AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = null;
                        }
                        finally
                        {
                            Redline.Core.BatchAnnotationManager.End(doc);
                        }
                    }
                }
            }

			// A box that is kept becomes the active annotation again.
			if (!deleteMarkupOnReset && DocumentCanvas.DocumentContext != null)
			{
				DocumentCanvas.DocumentContext.ActiveAnnotation = m_oAnnotationFreeText;
			}

            m_oAnnotationFreeText = null;
        }
        /// <summary>
        /// A non-typewriter box is never deleted here, whatever its text. Because CommitText clears
        /// Dirty, a committed box that is now empty also counts as unchanged.
        /// </summary>
        public bool DeleteMarkupOnReset
        {
            get {
                bool updated = true;
                int textLength = -1;

                updated = Dirty;
                textLength = m_oTextInputView.TextLength;

                // An unchanged, empty typewriter box is deleted.
                return !updated && m_bTypeWriter && (textLength == 0);
            }
        }
        public override PDFRichText RichText
        {
            get {
                return m_oAnnotationFreeText == null ? null : m_oAnnotationFreeText.RichText;
            }
        }

        /// <summary> Commit the text changes made to the annotation.</summary>
        public override bool CommitText ()
        {
            Dirty = false;
            if (m_oAnnotationFreeText != null) {
                string text = RichText.GetFlatText ();

                if (!m_bTypeWriter && APreferences.Keg.AutoSizeFreeText) {
                    m_oAnnotationFreeText.AutosizeTextBox ();
                }

                m_oAnnotationFreeText.Edit();

                if (m_bTypeWriter) {
                    // The preferred size includes GADGET_MARGIN on each side, so the margin is
                    // subtracted before it becomes the annotation size. Example at 0 degrees:
                    // Y=500, H=20 and a preferred size of 112x44 give 100x32 and Y=488, keeping
                    // Y+Height at 520.
                    BBRectangleF freeTextRectF = m_oAnnotationFreeText.RectangleF;
                    BBSizeF preferredSize = GetPreferredSize();
                    float prefWidth = preferredSize.Width - GADGET_MARGIN * 2;
                    float prefHeight = preferredSize.Height - GADGET_MARGIN * 2;
                    switch (m_oAnnotationFreeText.Page.Rotate % 360)
                    {
                        default:	// 0 degrees
                            freeTextRectF.Y -= (prefHeight - freeTextRectF.Height);
                            freeTextRectF.Width = prefWidth;
                            freeTextRectF.Height = prefHeight;
                            break;
                        case 90:	// 90 degrees
                            freeTextRectF.Width = prefWidth;
                            /* For rotated pages, Typewriter is always extended to THE RIGHT of the text position. */
                            freeTextRectF.Height = prefHeight;
                            break;
                        // At 180 degrees X moves so that X+Width stays fixed. At 270 degrees both
                        // X+Width and Y+Height stay fixed.
                        case 180:	// 180 degrees
                            freeTextRectF.X -= (prefWidth - freeTextRectF.Width);
                            freeTextRectF.Width = prefWidth;
                            freeTextRectF.Height = prefHeight;
                            break;
                        case 270:	// 270 degrees
                            freeTextRectF.X -= (prefWidth - freeTextRectF.Width);
                            freeTextRectF.Y -= (prefHeight - freeTextRectF.Height);
                            freeTextRectF.Width = prefWidth;
                            freeTextRectF.Height = prefHeight;
                            break;
                    }
                    m_oAnnotationFreeText.RectangleF = freeTextRectF;
                }
                m_oAnnotationFreeText.Contents = text;
                m_oAnnotationFreeText.Rebuild();

                return true;
            }
            return false;
        }
        #endregion

        #region properties

        protected override Annotation Annotation
        {
            get {
                return m_oAnnotationFreeText;
            }
        }       

        /// <summary>
        /// Returns an empty rectangle when nothing is being edited. Otherwise the rectangle is
        /// shifted by how far its center moves through the AA matrix, and then it may grow to fit
        /// the text.
        /// </summary>
        public override BBRectangleF TextArea
        {
            get {
                if (m_oAnnotationFreeText == null) {
                    return BBRectangleF.Empty;
                }
                BBRectangleF freeTextRect = m_oAnnotationFreeText.RectangleF;

                BBPointF origFreeTextCenter = freeTextRect.FindCenter();
                BBPointF visibleCenter = m_oAnnotationFreeText.ThroughTheAAMatrix(origFreeTextCenter);

                // adjust rect by the amount that it gets clipped
                // AA Matrix clips off in some cases.
                freeTextRect.X += (visibleCenter.X - origFreeTextCenter.X);
                freeTextRect.Y += (visibleCenter.Y - origFreeTextCenter.Y);

				float annotationSize = 0;

				// This is the rectangle's extent across the text lines: the height at 0 or 180
				// degrees, the width at 90 or 270.
				switch (m_oAnnotationFreeText.Page.Rotate % 360)
				{
					default:	// 0 degrees
					case 180:	// 180 degrees
						annotationSize = freeTextRect.Height;
						break;
					case 90:	// 90 degrees
					case 270:	// 270 degrees
						annotationSize = freeTextRect.Width;
						break;
				}

                // A typewriter box takes the full preferred size, margin included, and is anchored
                // the same way as in CommitText. An empty preferred size leaves the shifted
                // rectangle as it is.
                if (m_bTypeWriter) {
                    BBSizeF preferredSize = GetPreferredSize();
                    if (!preferredSize.IsEmpty) {
                        float prefWidth = preferredSize.Width;
                        float prefHeight = preferredSize.Height;
                        switch (m_oAnnotationFreeText.Page.Rotate % 360)
                        {
                            default:	// 0 degrees
                                freeTextRect.Y -= (prefHeight - freeTextRect.Height);
                                freeTextRect.Width = prefWidth;
                                freeTextRect.Height = prefHeight;
                                break;
                            case 90:	// 90 degrees
                                freeTextRect.Width = prefWidth;
                                /* For rotated pages, Typewriter is always extended to THE RIGHT of the text position. */
                                freeTextRect.Height = prefHeight;
                                break;
                            case 180:	// 180 degrees
                                freeTextRect.X -= (prefWidth - freeTextRect.Width);
                                freeTextRect.Width = prefWidth;
                                freeTextRect.Height = prefHeight;
                                break;
                            case 270:	// 270 degrees
                                freeTextRect.X -= (prefWidth - freeTextRect.Width);
                                freeTextRect.Y -= (prefHeight - freeTextRect.Height);
                                freeTextRect.Width = prefWidth;
                                freeTextRect.Height = prefHeight;
                                break;
                        }
                    }
                }
                else if (!m_oAnnotationFreeText.Autosize) {
                    BBSizeF preferredSize = GetPreferredSize();
                    float prefHeight = preferredSize.Height;
                    if (prefHeight > annotationSize) {
                        switch (m_oAnnotationFreeText.Page.Rotate % 360)
                        {
                            default:	// 0 degrees
                                freeTextRect.Y -= (preferredSize.Height - freeTextRect.Height);
                                freeTextRect.Height = prefHeight;
                                break;
                            case 90:	// 90 degrees
                                freeTextRect.Width = prefHeight;
                                break;
                            case 180:	// 180 degrees
                                freeTextRect.Height = prefHeight;
                                break;
                            case 270:	// 270 degrees
                                freeTextRect.X -= (prefHeight - freeTextRect.Width);
                                freeTextRect.Width = prefHeight;
                                break;
                        }
                    }
                }
                return freeTextRect;
            }
        }

        /// <summary>
        /// Typewriter boxes use a fixed 4.5; all other boxes keep the base value.
        /// </summary>
        protected override float SelectionBuffer
        {
            get {
                if (m_bTypeWriter) {
                    return 4.5f;
                }
                return base.SelectionBuffer;
            }
        }

        /// <summary>
        /// Typewriter boxes are drawn without a background. Other boxes use the annotation color,
        /// with transparent shown as white.
        /// </summary>
        public override BBColor InteriorColor
        {
            get {
                if (m_bTypeWriter) {
                    return BBColor.Transparent;
                }
                BBColor interiorColor = m_oAnnotationFreeText.Color;
                if (interiorColor == BBColor.Transparent) {
                    interiorColor = BBColor.White;
                }
                return interiorColor;
            }
        }

        public override ARTRenderer.DisplayModeEnu DisplayMode
        {
            get
            {
                return ARTRenderer.DisplayModeEnu.FreeText;
            }
        }

        public override ARTRenderer.WordWrapModeEnu WordWrapMode
        {
            get
            {
                if (m_bTypeWriter)	return ARTRenderer.WordWrapModeEnu.Character;
                return ARTRenderer.WordWrapModeEnu.Word;
            }
        }
        /// <summary>
        /// When IsValidCloud9 is true, undo is not handled here: the editor switches to default
        /// interaction and returns false. Otherwise the base decides.
        /// </summary>
        public override bool InterceptUndo()
        {
            if (m_oAnnotationFreeText.IsValidCloud9())
            {
                //Save Changes and leave the current state
                AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
                return false;
            }
            return base.InterceptUndo();
        }

        #endregion

        #region overriden methods

        protected override bool DrawBorder
        {
            get {
                return !m_bTypeWriter;
            }
        }
        /// <summary>
        /// Uses the annotation's line color, or transparent when no annotation is being edited.
        /// </summary>
        protected override BBColor BorderColor 
        {
            get {
                if (m_oAnnotationFreeText != null)
                {
                    return m_oAnnotationFreeText.LineColor;
                }
                return BBColor.Transparent;
            }
        }
        protected override float BorderWidth
        {
            get {
                return m_oAnnotationFreeText.BorderWidth;
            }
        }

        protected override void UpdateTextViewFrame()
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                BBRectangleF screenFrame = ScreenTextArea;
                // Coordinates are truncated to whole points, then widened by the margin on every
                // side. Both the width and the height gain both margins here.
                screenFrame.X = (int)screenFrame.X - GADGET_MARGIN;
                screenFrame.Y = (int)screenFrame.Y - GADGET_MARGIN;
                screenFrame.Width += GADGET_MARGIN * 2;
                screenFrame.Height += GADGET_MARGIN * 2;

                // Example: a screen area of (10.7, 20.3, 100, 30) becomes (4, 14, 112, 42).
                SetTextViewFrame(screenFrame);
            }, false);
        }
        #endregion
    }
}
