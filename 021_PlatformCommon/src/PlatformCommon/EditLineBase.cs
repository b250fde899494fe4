/*
 * Handles interactive editing of line annotations: dragging an endpoint grip, dragging a leader
 * line's middle grip to change its leader length, and Shift-dragging the line's caption. While a
 * grip moves, TouchMoveControlPoint seeds screen-space endpoints from the annotation and calls
 * ProcessPoint, which snaps the moved point and recomputes leader geometry; PaintControlPoint then
 * draws the preview from those fields and places the magnifier. TouchUpControlPoint converts the
 * result back to PDF space, edits and rebuilds the annotation, and calls Reset to clear the drag
 * state. Caption dragging keeps its own state in _movingCaption, _captionAnnLine, the grab offset
 * and the caption size, which MouseDownLeft sets and Paint, MouseDragged and InputUp read.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.DIContainer;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.Measurement.Vector;
using Mirilix.PDF.PDFGraphics.Apple;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using System;

namespace PlatformCommon
{
    /// <summary>
    /// Edit interaction for line annotations, including leader lines and measurement lines, that
    /// previews grip drags in screen space and writes the result back in PDF space.
    /// </summary>
    public class EditLineBase : EditMarkupBase
    {
        #region Data Members
        /// <summary>
        /// Screen-space start of the line being previewed; empty when no drag is in progress.
        /// </summary>
        private BBPointF m_oStartPoint;
        /// <summary>
        /// Screen-space end of the line being previewed; empty when no drag is in progress.
        /// </summary>
        private BBPointF m_oEndPoint;
        /// <summary>
        /// Point at leader height beside the start point, used as one end of the drawn leader
        /// segment.
        /// </summary>
        private BBPointF m_oStartMidPoint;
        /// <summary>
        /// Point at leader height beside the end point, used as the other end of the drawn leader
        /// segment.
        /// </summary>
        private BBPointF m_oEndMidPoint;
        /// <summary>
        /// Point 2 units beyond the leader height beside the start point, so the start extension
        /// line overshoots the leader segment.
        /// </summary>
        private BBPointF m_oStartTopPoint;
        /// <summary>
        /// Point 2 units beyond the leader height beside the end point, so the end extension line
        /// overshoots the leader segment.
        /// </summary>
        private BBPointF m_oEndTopPoint;
        /// <summary>
        /// Last pointer position passed to ProcessPoint, in screen space; the middle-grip case uses
        /// it to decide which side of the line the leader is on.
        /// </summary>
        private BBPointF m_oActionPoint;

        /// <summary>
        /// PDF-space lower-left control point of the annotation, refreshed on each move so the grip
        /// that is not dragged stays anchored.
        /// </summary>
        private BBPointF m_oInitialStartPoint;
        /// <summary>
        /// PDF-space upper-right control point of the annotation, refreshed on each move so the
        /// grip that is not dragged stays anchored.
        /// </summary>
        private BBPointF m_oInitialEndPoint;

        private bool m_bLeaderLine;
        /// <summary>
        /// Leader length in PDF units; Reset sets it to 10, and TouchMoveControlPoint treats that
        /// value as "not yet loaded from the annotation".
        /// </summary>
        private float m_fLeaderHeight;
        private bool m_bMeasureLine;
        /// <summary>
        /// Which grip is being dragged; it selects the branch in ProcessPoint,
        /// UpdateStartAndEndPoints, PaintControlPoint and TouchUpControlPoint.
        /// </summary>
        private EditLineSelPoint m_eProcessStart;

        /// <summary>
        /// True between a Shift-click on the caption text and the matching InputUp; it switches
        /// Paint, MouseDragged and InputUp to their caption branches.
        /// </summary>
        private bool _movingCaption;
        /// <summary>
        /// Line annotation whose caption is being dragged.
        /// </summary>
        private AnnotationLine _captionAnnLine;

        /// <summary>
        /// Identifies the grip being dragged: the lower-left (start), the upper-right (end), or any
        /// other grip, which is treated as the leader's middle grip.
        /// </summary>
        private enum EditLineSelPoint
        {
            start = 0,
            mid = 1,
            end = 2
        }



#endregion

        #region Constructor
        public EditLineBase(string pKey)
            : base(pKey)
        {


        }
        #endregion

        #region Overridden Methods


        
        
        /// <summary>
        /// True only while a drag has set both screen endpoints, and only for measurement lines or
        /// when the magnifier-on-markup preference is on.
        /// </summary>
        public override bool ShouldDrawMagnifier
        {
            get
            {
                return m_oStartPoint != BBPointF.Empty && m_oEndPoint != BBPointF.Empty &&
                       (m_bMeasureLine || ApplePreferences.Keg.MagnifierViewOnMarkup);
            }
        }


        /// <summary>
        /// Editing a line needs comment permission; null security flags deny it.
        /// </summary>
        public override bool ValidateSecurity(Mirilix.PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags != null && pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// Clears every drag field and returns the leader height to its 10-unit sentinel, so the
        /// next TouchMoveControlPoint reloads state from the annotation.
        /// </summary>
        public override void Reset()
        {
            ClearMagnifierView();
            m_oStartPoint = BBPointF.Empty;
            m_oEndPoint = BBPointF.Empty;
            m_oStartMidPoint = BBPointF.Empty;
            m_oEndMidPoint = BBPointF.Empty;
            m_oStartTopPoint = BBPointF.Empty;
            m_oEndTopPoint = BBPointF.Empty;
            m_bLeaderLine = false;
            m_eProcessStart = EditLineSelPoint.start;
            m_fLeaderHeight = 10.0f;
            m_bMeasureLine = false;
            m_oActionPoint = BBPointF.Empty;
            m_oInitialStartPoint = BBPointF.Empty;
            m_oInitialEndPoint = BBPointF.Empty;

            base.Reset();
        }

        /// <summary>
        /// Called for each move of a grip. It reads the line type from the annotation, seeds the
        /// screen endpoints only on the first call of a drag, and then routes the pointer through
        /// ProcessPoint for the selected grip.
        /// </summary>
        public override void TouchMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            // The control point is assumed to belong to an AnnotationLine; the cast result is used
            // without a null check.
            AnnotationLine lAnn = pControlPoint.Annotation as AnnotationLine;
            m_bLeaderLine = lAnn.LineType == AnnotationLine.LineTypeEnum.LEADER;
            m_bMeasureLine = lAnn.IsMeasure;

            var lDocCanvas = DocumentCanvas;

            //init if first time
            if (m_oEndPoint.IsEmpty) { m_oEndPoint = lDocCanvas.PDFToScreen(lAnn.ControlPointUpperRight.PointF); }
            // The PDF anchors are refreshed on every call, unlike the screen endpoints, which are
            // set only when still empty.
            m_oInitialEndPoint = lAnn.ControlPointUpperRight.PointF;

            if (m_oStartPoint.IsEmpty) { m_oStartPoint = lDocCanvas.PDFToScreen(lAnn.ControlPointLowerLeft.PointF); }
            m_oInitialStartPoint = lAnn.ControlPointLowerLeft.PointF;

            // Load the stored leader length only while the field still holds the sentinel 10, so a
            // height changed earlier in this drag is not overwritten.
            if (m_fLeaderHeight == 10.0f)
            {
                m_fLeaderHeight = lAnn.LeaderLength;
            }

            // Any grip other than the two ends, such as the leader handle, is handled as the
            // middle grip.
            if (pControlPoint == lAnn.ControlPointLowerLeft)
            {
                m_eProcessStart = EditLineSelPoint.start;
            }
            else if (pControlPoint == lAnn.ControlPointUpperRight)
            {
                m_eProcessStart = EditLineSelPoint.end;
            }
            else
            {
                m_eProcessStart = EditLineSelPoint.mid;
            }

            ProcessPoint(pScreenPoint, m_eProcessStart);
            RefreshRectangle();
        }

        /// <summary>
        /// The refresh area is the bounding box of the preview points, including the leader
        /// extension points for leader lines.
        /// </summary>
        public override BBRectangleF GetScreenRefreshRectangle()
        {
            return GetRectangle();
        }

        /// <summary>
        /// Commits the drag. A middle-grip drag writes the new leader length together with the
        /// current endpoints; an endpoint drag snaps the release point once more and moves only
        /// that control point. Reset runs only after the annotation has been rebuilt.
        /// </summary>
        public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            ClearMagnifierView();
            var lDocCtx = AApplicationBase.Core.ActiveDocumentContext;
            // Without an active document there is no canvas mapping, so the drag is dropped
            // without touching the annotation.
            if (lDocCtx == null)
            {
                return;
            }

            var lDocCanvas = DocumentCanvas;
            AnnotationLine lAnn = pControlPoint.Annotation as AnnotationLine;

            if (m_eProcessStart == EditLineSelPoint.mid)
            {
                // Edit is called before the properties change and Rebuild after, on both branches.
                lAnn.Edit();

                lAnn.LeaderLength = m_fLeaderHeight;
                // The endpoints are written as well, because UpdateStartAndEndPoints may have
                // swapped them to match the side the leader was dragged to.
                lAnn.SetLinePoints(lDocCanvas.ScreenToPDF(m_oStartPoint), lDocCanvas.ScreenToPDF(m_oEndPoint), false);
            }
            else
            {
                // Recomputes the snapped release position for the dragged end, then converts it
                // from screen to PDF space.
                BBPointF lAnnEndPt = lDocCanvas.ScreenToPDF(ProcessPoint(pScreenPoint, m_eProcessStart, false));

                // If the release point matches either existing endpoint, the method returns before
                // Edit, so the annotation is left unchanged.
                if (lAnn.StartPoint.ComparePoints(lAnnEndPt) || lAnn.EndPoint.ComparePoints(lAnnEndPt))
                {
                    //Nothing changed, bail.
                    return;
                }

                lAnn.Edit();
                lAnn.MoveControlPoint(pControlPoint, lAnnEndPt);
            }

            lAnn.Rebuild();
            Reset();
            RedrawSelectedAnnotation();
        }

        /// <summary>
        /// Draws the live preview while both screen endpoints exist. Leader lines draw three
        /// segments: the start extension, the leader segment, and the end extension. Other lines
        /// draw a single segment.
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            pGraphics.StrokeColor = BBColor.Black;

            //drawing border for grip while the user is grabbing it
            if (m_oStartPoint != BBPointF.Empty && m_oEndPoint != BBPointF.Empty)
            {
                // Re-anchors the fixed endpoint from the PDF anchors so the preview follows zoom
                // or scroll changes during the drag.
                UpdateStartAndEndPoints();

                if (m_bLeaderLine)
                {
                    // A zero-length line has no direction for the leader offsets, so nothing is
                    // drawn in that case.
                    if (m_oStartPoint != m_oEndPoint)
                    {
                        UpdateLeaderLinePoints();
                        pGraphics.DrawLine(m_oStartPoint.X, m_oStartPoint.Y, m_oStartTopPoint.X, m_oStartTopPoint.Y);
                        pGraphics.DrawLine(m_oStartMidPoint.X, m_oStartMidPoint.Y, m_oEndMidPoint.X, m_oEndMidPoint.Y);
                        pGraphics.DrawLine(m_oEndTopPoint.X, m_oEndTopPoint.Y, m_oEndPoint.X, m_oEndPoint.Y);
                    }
                }
                else
                {
                    pGraphics.DrawLine(m_oStartPoint.X, m_oStartPoint.Y, m_oEndPoint.X, m_oEndPoint.Y);
                }

                // The magnifier follows the dragged end; middle-grip drags leave it unchanged.
                if (m_eProcessStart != EditLineSelPoint.mid)
                {
                    BBPointF pnt = (m_eProcessStart == EditLineSelPoint.start) ? m_oStartPoint : m_oEndPoint;
                    MagnifierPoint = pnt;
                }
            }
        }

        /// <summary>
        /// Maps the stored PDF anchor through the canvas's current transform.
        /// </summary>
        private BBPointF GetInitialStartPointInScreenSpace()
        {
            return DocumentCanvas.PDFToScreen(m_oInitialStartPoint);
        }

        private BBPointF GetInitialEndPointInScreenSpace()
        {
            return DocumentCanvas.PDFToScreen(m_oInitialEndPoint);
        }

        /// <summary>
        /// don't use this to get the middle grip's pt.
        /// It has to be calcluated based those results.
        /// </summary>
        private void UpdateStartAndEndPoints()
        {
            // Middle-grip drags take both ends from the anchors. Endpoint drags re-anchor only the
            // opposite end, keeping the dragged end where ProcessPoint put it.
            switch (m_eProcessStart)
            {
                case EditLineSelPoint.mid:
                    m_oStartPoint = GetInitialStartPointInScreenSpace();
                    m_oEndPoint = GetInitialEndPointInScreenSpace();

                    // For a non-negative leader height, the ends are swapped when OverTheLine
                    // reports the action point on that side, so the leader is drawn toward the
                    // pointer.
                    if (m_fLeaderHeight >= 0 && m_oStartPoint.OverTheLine(m_oEndPoint, m_oActionPoint))
                    {
                        var lTemp = m_oStartPoint;
                        m_oStartPoint = m_oEndPoint;
                        m_oEndPoint = lTemp;
                    }
                    break;
                case EditLineSelPoint.start:
                    m_oEndPoint = GetInitialEndPointInScreenSpace();
                    break;
                case EditLineSelPoint.end:
                    m_oStartPoint = GetInitialStartPointInScreenSpace();
                    break;
            }
        }

        /// <summary>
        /// Converts PDF units to screen pixels for leader drawing: for example, a document scale of
        /// 2 with a BaseScaleX of 1 gives 2, so a 10-unit leader is drawn 20 pixels long. Returns 1
        /// without an active document or for non-leader lines.
        /// </summary>
        private float GetScale()
        {
            float lScale = 1;
            var lDocCtx = AApplicationBase.Core.ActiveDocumentContext;
            if (lDocCtx != null && m_bLeaderLine)
            {
                lScale = lDocCtx.Scale * Mirilix.Framework.Redline.BaseScaleX;
            }
            return lScale;
        }

        /// <summary>
        /// Computes the leader and extension points from the current screen endpoints and leader
        /// height. The end-side offsets use the negated distance because they are measured from the
        /// reversed line, which keeps both leader points on the same side.
        /// </summary>
        private void UpdateLeaderLinePoints()
        {
            float lScale = GetScale();

            var lLeaderPoint = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, m_fLeaderHeight * lScale);
            var lLeaderPoint2 = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, -m_fLeaderHeight * lScale);

            var lLeaderTopPoint = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, (m_fLeaderHeight + 2) * lScale);
            var lLeaderTopPoint2 = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, (-m_fLeaderHeight - 2) * lScale);

            m_oStartMidPoint = lLeaderPoint;
            m_oEndMidPoint = lLeaderPoint2;

            // The extension always reaches 2 units past the leader point, away from the line. With
            // a height of -5, the start top uses -7 and the end top uses 7, instead of the -3 and
            // 3 the positive-height formulas would give.
            if (m_fLeaderHeight >= 0)
            {
                m_oStartTopPoint = lLeaderTopPoint;
                m_oEndTopPoint = lLeaderTopPoint2;
            }
            else
            {
                m_oEndTopPoint = GraphicUtil.GetNormalFromLine(m_oEndPoint, m_oStartPoint, (-m_fLeaderHeight + 2) * lScale);
                m_oStartTopPoint = GraphicUtil.GetNormalFromLine(m_oStartPoint, m_oEndPoint, (m_fLeaderHeight - 2) * lScale);
            }
        }

        /// <summary>
        /// Leader lines include the extension tips, which lie farthest from the base line; the
        /// leader points lie between them and the line.
        /// </summary>
        private BBRectangleF GetRectangle()
        {
            if (m_bLeaderLine)
            {
                return GetBoundingBox(new BBPointF[]{m_oStartPoint, m_oEndPoint, m_oStartTopPoint, m_oEndTopPoint});
            }
            return GetBoundingBox(new BBPointF[]{m_oStartPoint, m_oEndPoint});
        }

        private BBPointF ProcessPoint(BBPointF pPoint, EditLineSelPoint pProcessStart)
        {
            return ProcessPoint(pPoint, pProcessStart, true);
        }

        /// <summary>
        /// Records the pointer, updates the field for the dragged grip, and returns the resulting
        /// screen point: the snapped end for end grips, or the raw pointer for the middle grip.
        /// Returns an empty point when there is no active document.
        /// </summary>
        private BBPointF ProcessPoint(BBPointF pPoint, EditLineSelPoint pProcessStart, bool pInvalidate)
        {
            m_oActionPoint = pPoint;

            var lDocCtx = AApplicationBase.Core.ActiveDocumentContext;
            if (lDocCtx == null)
            {
                return BBPointF.Empty;
            }

            BBPointF lAnnPoint = pPoint;
            var lDocCanvas = DocumentCanvas;

            float lScale = GetScale();

            switch (pProcessStart)
            {
                // Angle snapping runs when exactly one of Shift and measurement orthogonal
                // snapping is on, so Shift inverts the orthogonal setting for measurement lines.
                case EditLineSelPoint.start:
                    //can't use lAnn.angleConstraint
                    //because its for the grip's line
                    //but it applies always.
                    if (SHIFTDown ^ (m_bMeasureLine && AApplicationBase.Core.MeasurementManager.SnapOrthogonal))
                    {
                        PDFVectorDataSnapAngle lOutAngle;
                        BBPointF lPoint = lDocCanvas.ScreenToPDF(pPoint);
                        BBPointF lEndPoint = lDocCanvas.ScreenToPDF(m_oEndPoint);
                        // The shift point is computed in PDF space relative to the fixed end, then
                        // snapped in PDF space and mapped back to the screen.
                        BBPointF lShiftPt = GetShiftPoint(lPoint, lEndPoint, out lOutAngle);

                        lShiftPt = GetPlatformShiftPoint(lEndPoint, lPoint, lShiftPt);

                        m_oStartPoint = DocumentCanvas.PDFToScreen(AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, lShiftPt, lOutAngle, true, true, false));
                    }
                    else
                    {
                        m_oStartPoint = AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, pPoint, true, true, false);
                    }

                    lAnnPoint = m_oStartPoint;
                    break;
                case EditLineSelPoint.mid:
                    // The leader points exist only after a leader update has run, so the first
                    // middle-grip move leaves the height unchanged.
                    if (!m_oStartMidPoint.IsEmpty)
                    {
                        UpdateStartAndEndPoints();

                        //find middle of the grips
                        BBPointF lMiddlePoint = new BBPointF((m_oStartPoint.X + m_oEndPoint.X) / 2, (m_oStartPoint.Y + m_oEndPoint.Y) / 2);

                        BBPointF lGripMiddlePoint = new BBPointF((m_oStartMidPoint.X + m_oEndMidPoint.X) / 2, (m_oStartMidPoint.Y + m_oEndMidPoint.Y) / 2);

                        // Divides by the scale so the screen-space distance from the line is
                        // stored back in PDF units.
                        m_fLeaderHeight = (float)GraphicUtil.GetNormalLength(lMiddlePoint, lGripMiddlePoint, pPoint) / lScale;
                    }
                    break;
                case EditLineSelPoint.end:
                    if (SHIFTDown ^ (m_bMeasureLine && AApplicationBase.Core.MeasurementManager.SnapOrthogonal))
                    {
                        PDFVectorDataSnapAngle lOutAngle;
                        BBPointF lPoint = lDocCanvas.ScreenToPDF(pPoint);
                        BBPointF lStartPoint = lDocCanvas.ScreenToPDF(m_oStartPoint);
                        BBPointF lShiftPt = GetShiftPoint(lPoint, lStartPoint, out lOutAngle);

                        lShiftPt = GetPlatformShiftPoint(lStartPoint, lPoint, lShiftPt);

                        m_oEndPoint = DocumentCanvas.PDFToScreen(AApplicationBase.Core.UnitsManager.GetSnapPointPDF(DocumentCanvas, lShiftPt, lOutAngle, true, true, false));
                    }
                    else
                    {
                        m_oEndPoint = AApplicationBase.Core.UnitsManager.GetSnapPointScreen(DocumentCanvas, pPoint, true, true, false);
                    }
                    lAnnPoint = m_oEndPoint;
                    break;
            }

            // Leader geometry depends on both endpoints, so it is rebuilt after any grip moves.
            if (m_bLeaderLine)
            {
                UpdateStartAndEndPoints();
                UpdateLeaderLinePoints();
            }

            return lAnnPoint;
        }
        #endregion

        #region Caption Dragging
        /// <summary>
        /// While a caption is being dragged, only the caption text is drawn, at the drag position;
        /// otherwise the base class paints normally. The graphics transform is saved and restored
        /// around the caption drawing.
        /// </summary>
        public override void Paint(Mirilix.Framework.Views.IDocumentCanvas pDocumentCanvas, Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            if (_movingCaption == true && _captionAnnLine != null)
            {
                var lDocContext = AApplicationBase.Core.ActiveDocumentContext;
                if (lDocContext == null)
                {
                    return;
                }

                BBMatrix oldXform = pGraphics.Transform;

                PDFRichText contents = _captionAnnLine.RichText;
                if (contents != null)
                {
                    // The caption centre is the current drag point minus the offset recorded at
                    // grab time, so the text keeps its position relative to the cursor.
                    BBPointF screenPtPos = pDocumentCanvas.PDFToScreen(new BBPointF(EndPointPDF.X - _captionGrabOffset.X, EndPointPDF.Y - _captionGrabOffset.Y));

                    float lScaleX = lDocContext.Scale*Mirilix.Framework.Redline.BaseScaleX;
                    float lScaleY = lDocContext.Scale*Mirilix.Framework.Redline.BaseScaleY;

                    float captionRotation = 0;
                    // A CaptionRotation other than 9999 is applied as given; otherwise the caption
                    // is counter-rotated by the line angle, but only if its dragged rectangle
                    // crosses the line.
                    if (_captionAnnLine.CaptionRotation != 9999f)
                    {
                        captionRotation = _captionAnnLine.CaptionRotation;
                    }
                    else if(IsTextOnLine)
                    {
                        //Ensure that the text is readable.
                        captionRotation = -_captionAnnLine.LineAngle;
                    }

                    BBMatrix mtt = BBMatrix.Identity;
                    // The transforms are applied in this order: move so the caption centre lands
                    // on the drag point, rotate about the scaled centre, scale PDF units to
                    // screen, then apply the document rotation.
                    mtt.Translate(screenPtPos.X - _captionSize.Width / 2 * lScaleX, screenPtPos.Y - _captionSize.Height / 2 * lScaleY);
                    mtt.RotateAt(captionRotation, new BBPointF(_captionSize.Width / 2 * lScaleX, _captionSize.Height / 2 * lScaleY));
                    mtt.Scale(lScaleX, lScaleY);
                    mtt.Rotate((float)lDocContext.Rotation);
                    pGraphics.MultiplyTransform(mtt);

                    BBRectangleF rt = new BBRectangleF(0, 0, _captionSize.Width, _captionSize.Height);
                    contents.Render(pGraphics, rt, ARTRenderer.RenderModeEnu.Render, ARTRenderer.DisplayModeEnu.Screen);
                }

                //restore
                pGraphics.Transform = oldXform;
            }
            else
            {
                base.Paint(pDocumentCanvas, pGraphics);
            }
        }

        /// <summary>
        /// Builds the caption rectangle around its stored position, shifts it by the drag distance
        /// from StartPointPDF to EndPointPDF, and asks the annotation whether that rectangle
        /// crosses the line.
        /// </summary>
        private bool IsTextOnLine
        {
            get
            {
                var lPoint = _captionAnnLine.CaptionPosition;
                var lRect = new BBRectangleF(lPoint.X - _captionSize.Width / 2, lPoint.Y - _captionSize.Height / 2, _captionSize.Width, _captionSize.Height);
                lRect.Offset(EndPointPDF.X - StartPointPDF.X, EndPointPDF.Y - StartPointPDF.Y);
                return _captionAnnLine.CaptionIsIntersectingLine(lRect);
            }

        }

        /// <summary>
        /// A Shift-click on a line annotation, away from any grip, starts a caption drag when it
        /// hits the caption's text region. Every other case falls through to the base handler.
        /// </summary>
        public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
        {
            var lDocCtx = AApplicationBase.Core.ActiveDocumentContext;
            if (lDocCtx == null)
            {
                return;
            }

            if (SHIFTDown && TryGetControlPoint(pAnnotation, e.Location) == null)
            {
                _captionAnnLine = pAnnotation as AnnotationLine;
                if (_captionAnnLine != null)
                {
                    // When commenting or caption moving is not permitted, the default interaction
                    // is restored and the base handler is not called.
                    if (!ValidateSecurity(_captionAnnLine.Document.DocSecurityFlags) || !ValidateSecurityMoveCaption(_captionAnnLine))
                    {
                        AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction(false);
                        return;
                    }
                    else if (_captionAnnLine.RichText != null && _captionAnnLine.Caption == true)
                    {
                        //See if hit the inside of the boundary of the text rectangle.
                        BBPoint lPoint = e.Location;
                        BBPointF lPDFHitPt = DocumentCanvas.ScreenToPDF(lPoint);
                        if (_captionAnnLine.TextRegion != null && _captionAnnLine.TextRegion.HitTest(lPDFHitPt) == true)
                        {
                            _movingCaption = true;

                            // An unbounded layout rectangle lets the renderer report the caption's
                            // natural size without wrapping it to a limit.
                            BBRectangleF userBounds = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                            DeviceRTRenderer mtr = new DeviceRTRenderer(_captionAnnLine.RichText, userBounds,
                                                                      ARTRenderer.DisplayModeEnu.Screen,
                                                                      ARTRenderer.WordWrapModeEnu.DisplayRange);
                            _captionSize = mtr.GetPreferredSize(ARTRenderer.WordWrapModeEnu.DisplayRange);

                            //notate where the grab point is
                            BBPointF convCapPos = _captionAnnLine.ThroughTheAAMatrix(_captionAnnLine.CaptionPosition);
                            _captionGrabOffset = new BBPointF(lPDFHitPt.X - convCapPos.X, lPDFHitPt.Y - convCapPos.Y);

                            //setup the event
                            base.StartPoint = lPoint;
                            base.EndPoint = lPoint;

                            //update the canvas
                            BBRectangle lRefreshRectangle = BBRectangle.Round(GetTextRect());
                            lRefreshRectangle.Inflate(10, 10);
                            DocumentCanvas.RefreshFromInteraction(lRefreshRectangle);
                            return;
                        }
                    }
                }
            }
            base.MouseDownLeft(e, pAnnotation);
        }

        /// <summary>
        /// During a caption drag, refreshes the union of the caption's old and new screen
        /// rectangles, grown by 10 pixels, so no trace of the old position is left; otherwise
        /// defers to the base handler.
        /// </summary>
        public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (_movingCaption)
            {
                //Update Caption / Invalidate rect
                BBRectangleF oldRect = GetTextRect();
                EndPoint = e.Location;
                BBRectangleF newRect = GetTextRect();

                BBRectangle lRefreshRectangle = BBRectangle.Round(GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { oldRect, newRect }));
                lRefreshRectangle.Inflate(10, 10);
                DocumentCanvas.RefreshFromInteraction(lRefreshRectangle);
            }
            else
            {
                base.MouseDragged(e, pAnnotation);
            }
        }

        /// <summary>
        /// Ends a caption drag. It maps the final caption centre back through the annotation's
        /// matrix and stores the result as an offset from the default caption position.
        /// </summary>
        protected override void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
        {
            if (_movingCaption == true)
            {
                //Set the upper right to the Dragged Point in PDF
                EndPoint = e.Location;

                //reset the move flag
                _movingCaption = false;

                BBPointF captionPosition = _captionAnnLine.BackThroughTheAAMatrix(new BBPointF(EndPointPDF.X - _captionGrabOffset.X, EndPointPDF.Y - _captionGrabOffset.Y));
                BBPointF captionDefaultPosition = _captionAnnLine.CaptionDefaultPosition;
                // The offset is the default minus the new position: for example, a default of
                // (100,50) with the caption dropped at (90,50) gives (10,0).
                BBPointF delta = new BBPointF(captionDefaultPosition.X - captionPosition.X, captionDefaultPosition.Y - captionPosition.Y);
                float mdx = Math.Abs(delta.X - _captionAnnLine.CaptionOffset.X);
                float mdy = Math.Abs(delta.Y - _captionAnnLine.CaptionOffset.Y);

                //Only Update if the changes if the difference between the mouse position and the current position is greater than 0.01
                if (mdx > 0.01f || mdy > 0.01f)
                {
                    _captionAnnLine.Edit();
                    _captionAnnLine.CaptionOffset = delta;
                    _captionAnnLine.Rebuild();
                }
                // The annotation reference is cleared on both outcomes before the shared cleanup
                // runs.
                _captionAnnLine = null;

                MovingCaptionInputUpHelper();
            }
            else
            {
                base.InputUp(e, pAnnotation);
            }
        }

        /// <summary>
        /// Screen rectangle of the caption at the current drag point. It is grown by 8 pixels after
        /// conversion, so the margin is in screen pixels.
        /// </summary>
        private BBRectangleF GetTextRect()
        {
            IDocumentCanvas canvas = DocumentCanvas;

            BBPointF pt = new BBPointF(EndPointPDF.X - _captionGrabOffset.X, EndPointPDF.Y - _captionGrabOffset.Y);

            BBRectangleF rt = new BBRectangleF(pt.X - _captionSize.Width / 2, pt.Y - _captionSize.Height / 2, _captionSize.Width, _captionSize.Height);
            rt = canvas.PDFToScreen(rt);
            rt.Inflate(8, 8);

            return rt;
        }
        #endregion
    }
}
