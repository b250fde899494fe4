using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Editing;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Graphics.Xamarin;

using Mirilix.Framework.Views;
using Mirilix.PDF.Security;

namespace PlatformCommon
{
	public class EditStampBase : EditMarkupBase
	{
        #region Members

        private BBRectangleF m_oRect;
        private AnnotationBRXStamp m_oAnnotationStamp;

        #endregion

        //---------------------------------------------------------------------------
        #region Constructor

        public EditStampBase(string pKey) : base(pKey)
        {
            m_oRect = BBRectangleF.Empty;
            m_oAnnotationStamp = null;
        }

        #endregion

        //---------------------------------------------------------------------------
        #region Overridden Functions

        public override void Reset()
        {
            m_oRect = BBRectangleF.Empty;
            m_oAnnotationStamp = null;

            base.Reset();
        }

        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            // With no stamp there is nothing to project, so an empty point comes back.
            if (null == m_oAnnotationStamp)
            {
                return BBPointF.Empty;
            }
            // The projection runs in the stamp's unrotated space so the slope matches the box's
            // own height/width; the result is mapped back at the end.
            pPoint = m_oAnnotationStamp.BackThroughTheAAMatrix(pPoint);
            pStartPoint = m_oAnnotationStamp.BackThroughTheAAMatrix(pStartPoint);

            // Get the slope of the m_oAnnotationStamp->non-rotated height/m_oAnnotationStamp->non-rotated width.
            float fSlope = m_oAnnotationStamp.BBox.Height/
                           m_oAnnotationStamp.BBox.Width;

            float fDiffX = pPoint.X - pStartPoint.X;
            float fDiffY = pPoint.Y - pStartPoint.Y;

            // Making sure that the control point is moved in the right direction.
            // This only matters if we are proportionally resizing the m_oAnnotationStamp using perspective or shift.
            if (fDiffX > 0)
            {
                if (fDiffY <= 0)
				{
					fSlope = -fSlope;
				}
            }
            else
            {
                if (fDiffY > 0)
				{
					fSlope = -fSlope;
				}
            }

            // By applying pythagorean theorem and some of Lieta we can project the point onto the desired line
            // We can think of this scenario as raycasting.
            // We have a line that passes through the pPoint and has a certain slope specified by user (fSlope).
            // And we have another line that passes through the pStartPoint and has as sum
            // slope -1/fSlope
            float fSquareSlope = fSlope*fSlope;
            // Projects pPoint onto the line through pStartPoint with slope fSlope. E.g. slope 1,
            // start (0,0), point (4,2) gives ((4+2)/2, (4+2)/2) = (3,3). The divisor 1+m² is never
            // below 1.
            float fNewXPoint = ((fSquareSlope*pStartPoint.X) + pPoint.X -
                                (fSlope*pStartPoint.Y) + (fSlope*pPoint.Y))/
                                (1 + fSquareSlope);
            float fNewYPoint = ((-fSlope*pStartPoint.X) + (fSlope*pPoint.X) +
                                pStartPoint.Y + (fSquareSlope*pPoint.Y))/
                                (1 + fSquareSlope);

            BBPointF oNewPoint = new BBPointF(fNewXPoint, fNewYPoint);

            return m_oAnnotationStamp.ThroughTheAAMatrix(oNewPoint);
        }
        
        public override void TouchMoveControlPoint(ControlPoint
            pControlPoint, BBPointF pScreenPoint)
        {
            // stash it off for shift/perspective
            CachedScreenPoint = pScreenPoint;

            IDocumentCanvas docCanvas = DocumentCanvas;
            m_oAnnotationStamp = pControlPoint.Annotation as AnnotationBRXStamp;
            BBPointF pDocPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(docCanvas,
                docCanvas.ScreenToPDF(pScreenPoint));

            // We do not support perspective (rotating yet)
            if (SHIFTDown ||
                pControlPoint.BallType == ControlPoint.TypeEnum.Rotation)
            {
                // m_oRect is kept in screen space; PaintControlPoint draws it and
                // GetScreenRefreshRectangle converts it back.
                m_oRect = docCanvas.PDFToScreen(
                    m_oAnnotationStamp.CalculateNewRectangle(pControlPoint, pDocPoint));
            }
            else
            {
                m_oRect = docCanvas.PDFToScreen(m_oAnnotationStamp.CalculateNewRectangle(
                    pControlPoint,
                    GetShiftPoint(pDocPoint, pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF)));
            }

            RefreshRectangle();
        }

        public override BBRectangleF GetScreenRefreshRectangle()
        {
            IDocumentCanvas docCanvas = DocumentCanvas;
            BBRectangleF pdfRect = docCanvas.ScreenToPDF(m_oRect);
            // m_oRect is unrotated, so the refresh area uses the bounding box of the rotated
            // rectangle to cover the whole drawn outline.
            BBRectangleF pdfRotRect = ControlPoint.Annotation.ThroughTheAAMatrixBounding(pdfRect);
            return docCanvas.PDFToScreen(pdfRotRect);
        }

        public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            IDocumentCanvas docCanvas = DocumentCanvas;
            IDocumentContext docContext = AApplicationBase.Core.ActiveDocumentContext;

            if (docContext == null)
            {
                return;
            }

            m_oAnnotationStamp = pControlPoint.Annotation as AnnotationBRXStamp;
            ControlPoint oControlPointOfInteraction = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
            BBPointF pDocPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(docCanvas,
                docCanvas.ScreenToPDF(pScreenPoint));
            // Takes the same proportional projection as the drag preview so the committed size
            // matches the outline shown.
            if (!SHIFTDown &&
                pControlPoint.BallType != ControlPoint.TypeEnum.Rotation)
            {
                pDocPoint = GetShiftPoint(pDocPoint, oControlPointOfInteraction.PointF);
            }

			// Added to account for edge case where we move the same control point left past 0 crossing the asp's fixed control point
			if (GraphicUtil.CompareWidthOrHeight(m_oAnnotationStamp.BackThroughTheAAMatrix(pDocPoint),
				m_oAnnotationStamp.BackThroughTheAAMatrix(oControlPointOfInteraction.PointF)))
			{
				// Returning here leaves the annotation, CachedScreenPoint and m_oRect as they
				// were, so the preview rectangle stays set.
				return;
			}

            m_oAnnotationStamp.MoveControlPoint(pControlPoint, pDocPoint);

            // Clearing m_oRect stops PaintControlPoint from drawing the preview once the move is
            // committed.
            CachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;

            RedrawSelectedAnnotation();
        }

        public override void PaintControlPoint(APDFGraphics pGraphics,
            ControlPoint pControlPoint)
        {
            // Check to see if we are moving the control points
            if (m_oRect != BBRectangleF.Empty && ControlPoint != null)
            {
                m_oAnnotationStamp = ControlPoint.Annotation as AnnotationBRXStamp;
                if (null != m_oAnnotationStamp)
                {
                    ControlPoint refControlPointPDF = m_oAnnotationStamp.GetOppositeControlPoint(ControlPoint);

                    // Dealing with non-square pages, we need to make sure the stamps are scaled correctly.
                    float scaleX = m_oAnnotationStamp.ScaleX;
                    float scaleY = m_oAnnotationStamp.ScaleY;

                    // Only quarter-turn page rotations swap the axis scales; 0 and 180 keep them.
                    switch (m_oAnnotationStamp.Page.Rotate % 360)
                    {
                        case 90:
                        case 270:
                            // Rotate 90 destroys the scale on x and y, so I'm manually doing a swap here for later...
                            (scaleX, scaleY) = (scaleY, scaleX);
                            break;
                    }
                    
                    // Rotate everything to horizontal so that it is simple to draw.
                    DocumentCanvas.SetupGraphicsForAnnotationRotation(pGraphics, 
                        m_oAnnotationStamp, 
                        refControlPointPDF, 
                        scaleX, 
                        scaleY, 
                        true);

                    // Drawing subtract is using the edit rectangle, which can get the coords out of sorts :/
                    float fPixel = 1.0f/scaleX;
                    pGraphics.StrokeColor = BBColor.Black;
                    pGraphics.StrokeWidth = fPixel;
                    pGraphics.DrawRectangle(m_oRect);
                }
            }
        }

		#endregion //Overridden Functions
	}
}
