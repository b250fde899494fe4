/*
 * Paints the live preview of an image annotation while its control point is being dragged, using
 * the rectangle and active control point held by the EditImageBase it is bound to. The touch
 * callbacks have empty bodies, and SizeBuffer is always zero.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using SelleTro.Framework;

using AppKit;
using Foundation;
using CoreGraphics;

namespace Mac.Common
{
    public class EditImagePolicyMac : IEditImagePolicy
    {
        /// <summary>
        /// Weak, so this policy does not keep the editing interaction alive.
        /// </summary>
        private WeakReference<EditImageBase> m_oInteraction;

        public EditImagePolicyMac(EditImageBase pInteraction)
        {
            m_oInteraction = new WeakReference<EditImageBase>(pInteraction);
        }

        #region IEditImagePolicy Members

        public void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {

        }

        public void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {

        }

        /// <summary>
        /// Draws only while the interaction has a non-empty rectangle and an active control point,
        /// and only for image annotations. Rotation is set up around the control point opposite the
        /// interaction's active point, not around pControlPoint.
        /// </summary>
        public void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            if (m_oInteraction.GetTarget().Rect != BBRectangleF.Empty && m_oInteraction.GetTarget().ControlPoint != null)
            {
                AnnotationBBImage lImageAnnot = pControlPoint.Annotation as AnnotationBBImage;
                if (lImageAnnot != null)
                {
                    ControlPoint lOppositeControlPoint = lImageAnnot.GetOppositeControlPoint(m_oInteraction.GetTarget().ControlPoint);
                    IDocumentCanvas lCanvas = PlatformCommon.AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;

                    lCanvas.SetupGraphicsForAnnotationRotation(pGraphics, lImageAnnot, lOppositeControlPoint);

                    // The rectangle is mapped for page rotation before any drawing, so the
                    // outline, the fill and the image all use the same adjusted bounds.
                    BBRectangleF lNewRect = lCanvas.SetupRectangleForPageRotation(pGraphics, lImageAnnot.Page, m_oInteraction.GetTarget().Rect);

                    // The outline and fill are drawn before the mirror transform is applied, so
                    // they are not flipped.
                    pGraphics.StrokeColor = BBColor.Black;
                    pGraphics.DrawRectangle(lNewRect);

                    pGraphics.FillColor = lImageAnnot.InteriorColor;
                    pGraphics.FillRectangle(lNewRect);

                    BBPointF lCenter = lNewRect.FindCenter();

                    //Mirror the image
                    pGraphics.TranslateTransform(lCenter.X, lCenter.Y);
                    // The vertical factor is the reverse of the horizontal one. With neither flag
                    // set the scale is (1, -1), and with MirrorVertical set it is (1, 1).
                    // Translating to the centre first and back afterwards makes the flip happen
                    // about the rectangle's centre.
                    pGraphics.ScaleTransform(lImageAnnot.MirrorHorizontal ? -1 : 1, lImageAnnot.MirrorVertical ? 1 : -1);
                    pGraphics.TranslateTransform(-lCenter.X, -lCenter.Y);

                    // Draw the Image on the page and apply all the above transformations
                    pGraphics.DrawImage(lImageAnnot.PDFBitmap, lNewRect, true);
                }
            }
        }

        public float SizeBuffer
        {
            get { return 0; }
        }

        #endregion


    }
}
