/*
 * Markup list column that shows "Yes" or "No" depending on whether an annotation has attachments.
 * It draws the column image and, where editing is allowed, a capture button drawn by
 * DrawCaptureButton. In this class, CanEditColumn returns false and DrawCaptureButton draws
 * nothing, so only a subclass can show a button.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Annotations;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations.PDFAnnotationInternals;

namespace PlatformCommon
{
    public class CaptureColumn : AMarkupColumn
    {
        public CaptureColumn(string pName, string pSerializationKey, int pWidth, bool pVisible) : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Capture)
        {
        }

        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return pAnnotation.Annotation.Attachments.Count > 0 ? Mirilix.Apple.Resources.Resources.Yes : Mirilix.Apple.Resources.Resources.No;
        }

        #region draw methods
        /// <summary>
        /// The graphics state is saved, shifted to center a 12-unit-wide button, then restored. For
        /// example, a drawing width of 40 translates by (40-12)/2 = 14. The offset comes from the
        /// column Width, not from pRect.
        /// </summary>
        public override void Draw(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect, bool pDrawImage)
        {
            if (pAnnotation.ShouldDraw)
            {
                DrawColumnImage(pGraphics, pRect, pAnnotation, pDrawImage);

                pGraphics.PushGS(GSCloneEnum.ClipAndCtm);

                BBRectangleF drawingRect = GetDrawingRect(new BBRectangleF(0, 0, Width, 0), pDrawImage);
                
                pGraphics.TranslateTransform((drawingRect.Width - 12) / 2, 0);

                if (CanEditColumn(pAnnotation))
                {
                    DrawCaptureButton(pGraphics, pAnnotation, GetDrawingRect(pRect, pDrawImage));
                }

                pGraphics.PopGS();
            }
        }

        protected virtual void DrawCaptureButton(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect)
        {

        }

        #endregion draw methods

        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }

        public override bool CenterHeader => true;
    }
}
