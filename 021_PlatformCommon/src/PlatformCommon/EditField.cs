/*
 * Base edit interaction for field rectangles. Dragging a control point only previews the resulting
 * rectangle in screen space. The annotation itself changes when the touch is released, unless the
 * drop would give it zero width or height.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.Util;

namespace PlatformCommon
{
    public abstract class EditField : EditMarkupBase
    {
        /// <summary>
        /// Preview rectangle in screen coordinates; Empty means there is nothing to draw.
        /// </summary>
        protected BBRectangleF m_oRect;

        public EditField(String pKey)
            : base(pKey)
        {
            m_oRect = BBRectangleF.Empty;
        }


        public override void Reset()
        {
            m_oRect = BBRectangleF.Empty;
            base.Reset();
        }

        /// <summary>
        /// Snaps the point and asks the annotation what rectangle the move would produce, without
        /// applying it. The result is stored, converted to screen space, for PaintControlPoint.
        /// </summary>
        public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            CachedScreenPoint = pScreenPoint;
            IDocumentCanvas dc = DocumentCanvas;
            Annotation pAnnotation = pControlPoint.Annotation;
            BBPointF pPDFPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(dc, dc.ScreenToPDF(pScreenPoint), SupportSnapToContent, SupportSnapToMarkup, true);
            m_oRect = dc.PDFToScreen(pAnnotation.CalculateNewRectangle(pControlPoint, pPDFPoint));
            dc.RefreshFromInteraction();
        }
        private BBRectangleF CreateInvalidRect()
        {
            return new BBRectangleF(m_oRect.X - 1, m_oRect.Y - 1, m_oRect.Width + 2, m_oRect.Height + 2);
        }

        /// <summary>
        /// Snaps again and applies the move to the annotation. A rejected drop leaves both the
        /// annotation and the last preview unchanged.
        /// </summary>
        public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            IDocumentCanvas dc = DocumentCanvas;
            IDocumentContextCore dcc = dc.DocumentContext;
            if (dcc == null)
            {
                return;
            }

            BBPointF pPDFPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(dc, dc.ScreenToPDF(pScreenPoint), SupportSnapToContent, SupportSnapToMarkup, false);

            // Prevent zero-size annotations
            ControlPoint pOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
            if (GraphicUtil.CompareWidthOrHeight(pPDFPoint, pOpposite.PointF))
            {
                return;
            }

            Annotation pAnnotation = pControlPoint.Annotation;
            pAnnotation.MoveControlPoint(pControlPoint, pPDFPoint);
            dc.RefreshFromInteraction();
        }

        /// <summary>
        /// Draws the snap widget on every call, and draws the preview outline in black only once a
        /// move has set it.
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            AApplicationBase.Core.UnitsManager.DrawSnapContentWidget(DocumentCanvas,pGraphics);
            if (m_oRect != BBRectangleF.Empty)
            {
                pGraphics.DrawRectangle(pGraphics.CreatePen(BBColor.Black), m_oRect);
            }
        }
    }
}
