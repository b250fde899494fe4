/*
 * Lets the user drag the control points of an arc annotation, with a live preview while dragging.
 * The start and end points change the arc's sweep angles, found from the touch point's angle
 * around the ellipse center. Any other point resizes the bounding rectangle. TouchMoveControlPoint
 * stores the touch point in CachedScreenPoint and the preview rectangle in m_oRect, then
 * invalidates screen areas. PaintControlPoint draws the preview from that state.
 * TouchUpControlPoint writes the change to the annotation and clears the state on the paths that
 * do not return early.
 */
using PlatformCommon;
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Core.Framework;
using BBRectangle = Mirilix.Core.Graphics.BBRectangle;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    public class EditArcBase : EditMarkupBase
    {
        /// <summary>
        /// Screen-space rectangle of the resize preview. Empty means no resize drag is in progress,
        /// and PaintControlPoint then skips the resize preview.
        /// </summary>
        BBRectangleF m_oRect;

        public EditArcBase(string pKey)
            : base(pKey)
        {
            m_oRect = BBRectangleF.Empty;
        }

        public override bool ShouldDrawMagnifier { get { return Mirilix.Apple.PDF.ApplePreferences.Keg.MagnifierViewOnMarkup; } }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Null flags give false, so editing is refused when no security flags are available.
            return pDocSecurityFlags == null ? false : pDocSecurityFlags.CanComment;
        }

        public override void Reset()
        {
            // Clears the resize preview before the base reset, so no stale preview is painted
            // later.
            m_oRect = BBRectangleF.Empty;
            base.Reset();
        }

        /// <summary>
        /// Makes the drag a square relative to the start point, working in the annotation's
        /// unrotated space and mapping the result back. Example: start (0,0), point (10,-4) gives
        /// side 4 and result (4,-4). If ActiveAnnotations[0] is null, the point is returned
        /// unchanged.
        /// </summary>
        protected override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
        {
            var oAnnotation = ActiveAnnotations[0];

            if (oAnnotation == null)
            {
                return pPoint;
            }

            pPoint = oAnnotation.BackThroughTheAAMatrix(pPoint);
            pStartPoint = oAnnotation.BackThroughTheAAMatrix(pStartPoint);

            var fDx = pPoint.X - pStartPoint.X;
            var fDy = pPoint.Y - pStartPoint.Y;

            // The shorter of the two offsets sets the side length; each axis keeps its own sign.
            var fSide = Math.Min(Math.Abs(fDx), Math.Abs(fDy));

            fDx = fDx < 0f ? -fSide : fSide;
            fDy = fDy < 0f ? -fSide : fSide;

            var oDxy = new BBPointF(
                pStartPoint.X + fDx,
                pStartPoint.Y + fDy);

            return oAnnotation.ThroughTheAAMatrix(oDxy);
        }

        public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            CachedScreenPoint = pScreenPoint;

            var oDocumentView = DocumentCanvas;
            var oArc = pControlPoint.Annotation as AnnotationArc;

            // Dragging the start or end handle only repaints around the arc's current bounds; the
            // preview itself is drawn in PaintControlPoint from CachedScreenPoint.
            if (pControlPoint == oArc.ControlPointStart ||
                pControlPoint == oArc.ControlPointEnd)
            {
                var oInvalidRect = oArc.Rect;


                // Inflates the PDF-space bounds by 8 so the area around the edges is also
                // repainted.
                oInvalidRect.Inflate(8, 8);

              
                oInvalidRect = oDocumentView.PDFToScreen(oInvalidRect);

                // The area is rounded to whole pixels before the refresh.
                oDocumentView.RefreshFromInteraction((BBRectangleF)BBRectangle.Round(oInvalidRect));
            }
            else
            {
                // Captured before m_oRect changes, so the union below covers both the old and the
                // new preview areas.
                var oInvalidRect = CreateInvalidRect();
                var oCircle = pControlPoint.Annotation as AnnotationCircle;
                BBPointF oPdfPoint;
                // Shift constrains corner and edge handles to a square and passes the snap angle
                // on to snapping; the center handle is never constrained.
                if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Center)
                {
                    var oMovingControlPoint = oDocumentView.ScreenToPDF(pScreenPoint);
                    var oIndentControlPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;
                    PDFVectorDataSnapAngle oSnapAngle;
                    var oShiftPoint = GetShiftPoint(oMovingControlPoint, oIndentControlPoint, out oSnapAngle);
                    oPdfPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDocumentView, oShiftPoint, oSnapAngle, true, true, true);
                }
                else
                {
                    oPdfPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(oDocumentView, oDocumentView.ScreenToPDF(pScreenPoint),  true, true, true);
                }
                // Stores the new rectangle in screen coordinates, computed by treating the
                // annotation as a circle.
                m_oRect = oDocumentView.PDFToScreen(oCircle.CalculateNewRectangle(pControlPoint, oPdfPoint));
                oInvalidRect = BBRectangleF.Union(oInvalidRect, this.CreateInvalidRect());
              
                oDocumentView.RefreshFromInteraction(oInvalidRect);
            }
        }

        /// <summary>
        /// Maps the preview rectangle to PDF space, takes the bounding box after the annotation
        /// matrix so a rotated preview is covered, returns it to screen space and pads it by 2.
        /// Returns Empty when no control point is active.
        /// </summary>
        BBRectangleF CreateInvalidRect()
        {
            if (ControlPoint == null)
            {
                return BBRectangleF.Empty;
            }

            var oDocumentView = DocumentCanvas;
            var oRect = oDocumentView.ScreenToPDF(m_oRect);
            var rRect = ControlPoint.Annotation.ThroughTheAAMatrixBounding(oRect);
            var oInvalidRect = oDocumentView.PDFToScreen(rRect);

            oInvalidRect.Inflate(2, 2);

            return oInvalidRect;
        }

        /// <summary>
        /// Commits the drag. The early returns leave CachedScreenPoint and m_oRect as they were.
        /// </summary>
        public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            var oDocumentView = DocumentCanvas;
            var view = AApplicationBase.Core.ActiveDocumentContext;

            if (view == null)
            {
                return;
            }

            var oArc = pControlPoint.Annotation as AnnotationArc;

            if (pControlPoint == oArc.ControlPointStart ||
                pControlPoint == oArc.ControlPointEnd)
            {
                // Works in the annotation's unrotated space. The rectangle is shrunk by half the
                // border width, so angles are measured on the stroke's center line.
                var pt = oArc.BackThroughTheAAMatrix(oDocumentView.ScreenToPDF(pScreenPoint));
                var oRect = oArc.RectangleF;

                oRect.Inflate(-(oArc.BorderWidth / 2), -(oArc.BorderWidth / 2));

                // oP1 is the rightmost point at mid-height and serves as the zero-angle reference.
                // oP2 is the center, and p3 is built from the center, the touch point and the
                // horizontal radius.
                var oP1 = new BBPointF(oRect.Right, oRect.Y + (oRect.Height / 2));
                var oP2 = GraphicUtil.FindCenter(oRect);
                var line_length = GraphicUtil.LineLength(oP1, oP2);
                var p3 = GraphicUtil.GetLineIndent(oP2, pt, -line_length);
                var angle = GraphicUtil.AngleCircle(oP1, oP2, p3);

                if (this.SHIFTDown)
                {
                    // Snaps to multiples of 15 degrees: 37 gives 2.97, truncated to 2, so 30; 38
                    // gives 3.03, truncated to 3, so 45.
                    angle = ((int)(angle / 15f + 0.5f)) * 15;
                }

                // If the angle matches either current angle, Edit and Rebuild are skipped.
                if (BBMath.Equals(angle, oArc.Angle1) || BBMath.Equals(angle, oArc.Angle2))
                {
                    return;
                }

                // Edit comes before the angle change and Rebuild after it, so the new angle is
                // built into the annotation.
                oArc.Edit();

                //move the point
                if (pControlPoint == oArc.ControlPointStart)
                {
                    oArc.Angle1 = angle;
                }
                else
                {
                    oArc.Angle2 = angle;
                }

                oArc.Rebuild();
            }
            else
            {
                var oOppositeControlPoint = oArc.GetOppositeControlPoint(pControlPoint);
                BBPointF oPDFPoint;

                if (this.SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Center)
                {
                    var oMovingControlPoint = oDocumentView.ScreenToPDF(pScreenPoint);
                    var oIndentControlPoint = oOppositeControlPoint.PointF;
                    
                    // Uses the square constraint without the unit snapping that the move preview
                    // applies.
                    var fResult = GetShiftPoint(oMovingControlPoint, oIndentControlPoint);
                    oPDFPoint = fResult;
                }
                else
                {
                    oPDFPoint = oDocumentView.ScreenToPDF(pScreenPoint);
                }

                //disallow reversing both x and y
                if (GraphicUtil.CompareWidthOrHeight(
                    oArc.BackThroughTheAAMatrix(oPDFPoint),
                    oArc.BackThroughTheAAMatrix(oOppositeControlPoint.PointF)))
                {
                    // Leaves the annotation unchanged when the new point fails the check against
                    // the opposite control point.
                    return;
                }

                oArc.MoveControlPoint(pControlPoint, oPDFPoint);
            }

            // Clearing both values ends the preview, so PaintControlPoint draws neither preview.
            CachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;

            RedrawSelectedAnnotation();
        }

        /// <summary>
        /// Draws one of two previews: an angle preview for the start and end handles, or a resize
        /// preview for other handles once m_oRect is set.
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            var annArc = pControlPoint.Annotation as AnnotationArc;

            if (pControlPoint == annArc.ControlPointStart ||
                pControlPoint == annArc.ControlPointEnd)
            {
                // Draws only after a move has cached a touch point; the angle is computed the same
                // way as in TouchUpControlPoint.
                if (!CachedScreenPoint.IsEmpty)
                {
                    var oDocumentView = DocumentCanvas;
                    var documentView = AApplicationBase.Core.ActiveDocumentContext;

                    var pt = annArc.BackThroughTheAAMatrix(oDocumentView.ScreenToPDF(CachedScreenPoint));
                    var oRect = annArc.RectangleF;

                    oRect.Inflate(-(annArc.BorderWidth / 2), -(annArc.BorderWidth / 2));

                    //determine the center
                    var oP1 = new BBPointF(oRect.Right, oRect.Y + (oRect.Height / 2));
                    var oP2 = GraphicUtil.FindCenter(oRect);
                    var line_length = GraphicUtil.LineLength(oP1, oP2);
                    var oP3 = GraphicUtil.GetLineIndent(oP2, pt, -line_length);
                    var angle = GraphicUtil.AngleCircle(oP1, oP2, oP3);

                    if (this.SHIFTDown)
                    {
                        angle = ((int)(angle / 15f + 0.5f)) * 15;
                    }

                    oRect = annArc.RectangleF;

                    oRect.Inflate(-(annArc.BorderWidth / 2), -(annArc.BorderWidth / 2));

                    // Keeps the current angle for the handle not being dragged and uses the new
                    // angle for the dragged one.
                    var oBuilder = new ArcBuilder(
                        oP2,
                        oRect.Width / 2,
                        oRect.Height / 2,
                        pControlPoint == annArc.ControlPointStart ? angle : annArc.Angle1,
                        pControlPoint == annArc.ControlPointEnd ? angle : annArc.Angle2);

                    var last = BBPointF.Empty;

                    // The first callback gives the path's start point, the second gives each cubic
                    // segment. Every point goes through the annotation matrix into screen space,
                    // and last holds the current pen position for the next segment.
                    oBuilder.BuildPath(p1 =>
                    {
                        last = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(p1));
                    },
                    (p2, p3, p4) =>
                    {
                        var oPoint2 = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(p2));
                        var oPoint3 = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(p3));
                        var oPoint4 = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(p4));

                        pGraphics.StrokeColor = BBColor.Black;
                        pGraphics.DrawBezier(last.X, last.Y, oPoint2.X, oPoint2.Y, oPoint3.X, oPoint3.Y, oPoint4.X, oPoint4.Y);

                        last = oPoint4;
                    });

                    // For filled or hatched arcs, gray lines from the center to both ends show the
                    // pie outline.
                    if (!Annotation.IsColorTransparent(annArc.InteriorColor) || annArc.HasHatchPattern)
                    {
                        oP2 = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(oP2));
                        var oStart = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(oBuilder.Start));
                        var oEnd = oDocumentView.PDFToScreen(annArc.ThroughTheAAMatrix(oBuilder.End));

                        pGraphics.StrokeColor = BBColor.Gray;
                        pGraphics.DrawLine(oP2, oStart);
                        pGraphics.DrawLine(oP2, oEnd);
                    }

                    MagnifierPoint = CachedScreenPoint;
                }
            }
            else if (m_oRect != BBRectangleF.Empty && ControlPoint != null)
            {
                // Rotates the graphics around the opposite control point so the screen-space
                // preview follows the annotation's rotation.
                var oOppositeControlPoint = annArc.GetOppositeControlPoint(ControlPoint);

                DocumentCanvas.SetupGraphicsForAnnotationRotation(
                    pGraphics,
                    annArc,
                    oOppositeControlPoint);

                // get the center of the inside rect
                var oCenter = GraphicUtil.FindCenter(m_oRect);

                //get the appropriate radius
                var rRadiusX = m_oRect.Width / 2;
                var rRadiusY = m_oRect.Height / 2;

                //flip Y axis
                pGraphics.TranslateTransform(oCenter.X, oCenter.Y);
                // Mirrors vertically about the rectangle's center; the translations keep the
                // center fixed.
                pGraphics.ScaleTransform(1, -1);
                pGraphics.TranslateTransform(-oCenter.X, -oCenter.Y);

                // Offsets both angles by the negative page rotation before building the preview
                // path.
                var ann_rotation = -annArc.Page.Rotate;

                var oBuilder = new ArcBuilder(oCenter, rRadiusX, rRadiusY, annArc.Angle1 + ann_rotation, annArc.Angle2 + ann_rotation);
                var last = BBPointF.Empty;
                pGraphics.StrokeColor = BBColor.Black;

                oBuilder.BuildPath(p1 =>
                {
                    last = p1;
                },
                (p2, p3, p4) =>
                {
                    // Each segment starts at the previous segment's end point, held in last.
                    pGraphics.DrawBezier(last.X, last.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);

                    last = p4;
                });

                if (!Annotation.IsColorTransparent(annArc.InteriorColor) || annArc.HasHatchPattern)
                {
                    pGraphics.DrawLine(oCenter, oBuilder.Start);
                    pGraphics.DrawLine(oCenter, oBuilder.End);
                }

                MagnifierPoint = CachedScreenPoint;
            }
        }
    }
}
