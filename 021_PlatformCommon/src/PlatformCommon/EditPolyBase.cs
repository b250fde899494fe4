/*
 * Lets the user edit polyline, polygon, cloud and measurement annotations by dragging vertices,
 * Bezier handles or scale handles, and by adding, removing or converting vertices or bending
 * straight segments into arcs. BuildPoints keeps working copies of the annotation's paths, already
 * passed through ThroughTheAAMatrix. A touch-move changes only those copies, which
 * PaintControlPoint draws as a preview and UpdateMeasureTotals reports as live measurements.
 * Touch-up and the single-click commands write the result back to the annotation, then call
 * SetFirstControlPointAsAnchor, ReformatMeasure and Rebuild. Control point indices run through the
 * main path first and then each alternate path in order, and GetPath turns such a flat index into
 * a list and a local position. DoPaint separately draws a measurement caption while it is being
 * dragged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using Mirilix.Apple.PDF;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts;
using Mirilix.PDF.Fonts.TextData;
using Mirilix.PDF.Fonts.TextData.TextCommand;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using Mirilix.PDF.Fonts.RichText;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.Security;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using Redline = Mirilix.Framework.Redline;

namespace PlatformCommon
{
    /// <summary>
    /// Interaction class for AnnotationPolyBase annotations. It overrides the EditMarkupBase
    /// control-point hooks (init, move, up, paint, click). Angle, radius and count measures are
    /// excluded from the add, remove and convert commands throughout.
    /// </summary>
    public class EditPolyBase : EditMarkupBase
    {
        /// <summary>
        /// Hides the base constant with `new`. It is the hit tolerance passed to
        /// TryFindNearestPointOnBezier together with the zoom scale. ProcessPointNorm also compares
        /// it directly against PDF-space X distances when snapping handles.
        /// </summary>
        internal new const Single ADD_SENSITIVITY = 10.0f;

        /// <summary>
        /// Indent argument passed to GetTangentLineFromCorner when ConvertPoint turns a sharp
        /// corner into a curved point.
        /// </summary>
        internal const Single CONVERT_TO_CURVE_INDENT = 36.0f;

        /// <summary>
        /// Set in TouchMoveControlPoint from the annotation type. Only PaintPath reads it, and it
        /// draws the closing segment unless the value is Line. Reset sets it back to Line.
        /// </summary>
        PolyTypeEnum m_ePolyType;
        /// <summary>
        /// Working copy of the annotation's main path, in ThroughTheAAMatrix space, which is the
        /// space PaintPath feeds to PDFToScreen. It is null after Reset and is rebuilt only when
        /// its count stops matching the annotation, so edits made during a drag survive repeated
        /// BuildPoints calls.
        /// </summary>
        protected List<PolyPointItem> m_oPoints;
        /// <summary>
        /// Working copies of the annotation's alternate paths. It is null when the annotation has
        /// no alternate points. GetPath indexes these after the main path.
        /// </summary>
        protected List<List<PolyPointItem>> m_oPointsAlternate;
        ControlPoint m_oControlPoint;
        /// <summary>
        /// Copied from the annotation's IsMeasure while painting. ShouldDrawMagnifier reads it, so
        /// measurement edits show the magnifier even when the preference is off.
        /// </summary>
        bool m_bIsMeasure;
        /// <summary>
        /// True after ControlPointInit when the pending edit command is Convert. It changes how
        /// ProcessPointNorm and TouchUpControlPoint treat drags: they pull out Bezier handles
        /// instead of moving vertices. It also routes SingleClickControlPoint to ConvertPoint.
        /// Reset clears it.
        /// </summary>
        protected Boolean m_bConvertingPoint;
        /// <summary>
        /// Last screen position seen in TouchMoveControlPoint. PaintControlPoint hands it to the
        /// magnifier when it is not empty.
        /// </summary>
        protected BBPointF m_oScreenPoint;
        /// <summary>
        /// Receives live angle, perimeter, area or volume values from UpdateMeasureTotals while
        /// points are dragged.
        /// </summary>
        protected ISetMeasurementInteractor m_oSetMeasurementsInteractor;

        public EditPolyBase(string pKey, ISetMeasurementInteractor pSetMeasurementsInteractor) : base(pKey)
        {
            m_oSetMeasurementsInteractor = pSetMeasurementsInteractor;
            m_bIsMeasure = false;
        }

        /// <summary>
        /// Null flags give false, because the null-conditional result is compared with true.
        /// </summary>
        public override Boolean ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags?.CanComment == true;
        }

        /// <summary>
        /// When an edit-control-point command is pending, the mode comes from
        /// ConsumeEditControlPoint, so reading this property consumes that command. Otherwise it
        /// falls back to the base value.
        /// </summary>
        protected override String ResetInteractionMode
        {
            get
            {
                if (ControlPointTracker.IsEditControlPoint)
                {
                    return ControlPointTracker.ConsumeEditControlPoint();
                }
                return base.ResetInteractionMode;
            }
        }

        /// <summary>
        /// Subclasses can return true so that the ProcessPointScale and TouchUpControlPointGroup
        /// paths apply GetShiftPointGroup even when SHIFT is held.
        /// </summary>
        protected virtual Boolean ForceAspectRatio
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dropping both working copies forces the next BuildPoints to copy fresh points from the
        /// annotation. The magnifier is cleared first and base.Reset runs last.
        /// </summary>
        public override void Reset()
        {
            ClearMagnifierView();
            MagnifierPoint = BBPointF.Empty;
            m_oPoints = null;
            m_oPointsAlternate = null;
            m_ePolyType = PolyTypeEnum.Line;
            m_bConvertingPoint = false;
            base.Reset();
        }

        /// <summary>
        /// Maps a flat control-point index onto the main list or one alternate list, giving the
        /// local position. Example: with a main path of 4 points and alternates of 3 and 5 points,
        /// index 2 gives (main, 2), index 4 gives (alt0, 0) and index 8 gives (alt1, 1) because 8 −
        /// 7 = 1. Index 12 or more gives (null, −1). A negative index is below m_oPoints.Count, so
        /// it returns the main list with that negative position, and callers reject it by checking
        /// for a value below zero. m_oPoints must not be null.
        /// </summary>
        protected void GetPath(Int32 pIndex, out List<PolyPointItem> pPoints, out Int32 pNewIndex)
        {
            pPoints = null;
            pNewIndex = -1;
            if (pIndex < m_oPoints.Count)
            {
                pPoints = m_oPoints;
                pNewIndex = pIndex;
            }
            else if (m_oPointsAlternate != null)
            {
                // i holds the flat index of the first point of the current alternate path.
                Int32 i = m_oPoints.Count;
                foreach (List<PolyPointItem> alt in m_oPointsAlternate)
                {
                    Int32 next = i + alt.Count;
                    if (pIndex < next)
                    {
                        pPoints = alt;
                        pNewIndex = pIndex - i;
                        break;
                    }
                    // Advances i to the start of the next alternate path; this equals next.
                    i += alt.Count;
                }
            }
        }

        /// <summary>
        /// Syncs the working copies with the annotation without discarding an in-progress drag. The
        /// main copy is recreated only when it is null or its point count differs from the
        /// annotation. The alternate copies are recreated only when their total point count differs
        /// from AlternatePointCount. Because only counts are compared, a copy whose points were
        /// moved keeps those moves until Reset clears it.
        /// </summary>
        protected void BuildPoints(AnnotationPolyBase pAnn)
        {
            if (m_oPoints == null || m_oPoints.Count != pAnn.Points.Count)
            {
                m_oPoints = new List<PolyPointItem>();
                List<PolyPointItem> pts = pAnn.Points;
                foreach (PolyPointItem ppi in pts)
                {
                    // Each item is cloned so that drag edits never touch the annotation's own
                    // points before commit. The clone's points, which ProcessPoints walks, are
                    // then passed through ThroughTheAAMatrix.
                    PolyPointItem copy = ppi.Clone();
                    copy.ProcessPoints(new GraphicUtil.PointFHandler(delegate (BBPointF pPoint) { return pAnn.ThroughTheAAMatrix(pPoint); }));
                    m_oPoints.Add(copy);
                }
            }
            // Only the total across all alternate paths is compared, not the count of each path.
            Int32 alternatePointCount = 0;
            if (m_oPointsAlternate != null)
            {
                foreach (List<PolyPointItem> alt in m_oPointsAlternate)
                {
                    alternatePointCount += alt.Count;
                }
            }
            if (alternatePointCount != pAnn.AlternatePointCount)
            {
                // No alternate points on the annotation means no alternate copies, so GetPath and
                // the painters skip them.
                if (pAnn.AlternatePointCount == 0)
                {
                    m_oPointsAlternate = null;
                }
                else
                {
                    m_oPointsAlternate = new List<List<PolyPointItem>>();
                    foreach (List<PolyPointItem> pAlternatePath in pAnn.AlternatePaths)
                    {
                        List<PolyPointItem> altPath = new List<PolyPointItem>();
                        foreach (PolyPointItem ppi in pAlternatePath)
                        {
                            PolyPointItem copy = ppi.Clone();
                            copy.ProcessPoints(new GraphicUtil.PointFHandler(delegate (BBPointF pPoint) { return pAnn.ThroughTheAAMatrix(pPoint); }));
                            altPath.Add(copy);
                        }
                        m_oPointsAlternate.Add(altPath);
                    }
                }
            }
        }

        /// <summary>
        /// Clones the main path without applying ThroughTheAAMatrix, so the result stays in the
        /// annotation's own space. ProcessPointScale scales it there before transforming it.
        /// </summary>
        List<PolyPointItem> GetPoints(AnnotationPolyBase pAnn)
        {
            List<PolyPointItem> pts = new List<PolyPointItem>();
            foreach (PolyPointItem ppi in pAnn.Points)
            {
                pts.Add(ppi.Clone());
            }
            return pts;
        }

        /// <summary>
        /// Writes the transformed point and both handles of each item in pPoints into the item of
        /// m_oPoints at the same position. m_oPoints must hold at least as many items as pPoints.
        /// BuildPoints ensures this for the annotation's main path, which is the only path passed
        /// here.
        /// </summary>
        void ProcessPointsThroughTheAAMatrix(Annotation pAnn, List<PolyPointItem> pPoints)
        {
            Int32 i = 0;
            foreach (PolyPointItem ppi in pPoints)
            {
                PolyPointItem retVal = m_oPoints[i];

                retVal.Point = pAnn.ThroughTheAAMatrix(ppi.Point);
                retVal.ControlPointPrev = pAnn.ThroughTheAAMatrix(ppi.ControlPointPrev);
                retVal.ControlPointNext = pAnn.ThroughTheAAMatrix(ppi.ControlPointNext);
                i++;
            }
        }

        /// <summary>
        /// For a vertex ball on an editable poly annotation while Convert mode is pending, this
        /// enters converting mode. It then collapses both handles of that vertex in the working
        /// copy onto the anchor, so the drag starts from a sharp corner and pulls out fresh
        /// handles. ControlPointGroupInit runs in every case.
        /// </summary>
        public override void ControlPointInit()
        {
            if (ControlPoint.BallType == ControlPoint.TypeEnum.Point)
            {
                AnnotationPolyBase pAnn = ControlPoint.Annotation as AnnotationPolyBase;
                if (!(pAnn is AnnotationMeasureAngle) && !(pAnn is AnnotationMeasureRadius) && !(pAnn is AnnotationMeasureCount))
                {
                    if (ControlPointTracker.IsEditControlPoint && ControlPointTracker.EditControlPointType == EditControlPoint.EditControlPointEnu.Convert)
                    {
                        m_bConvertingPoint = true;
                        BuildPoints(pAnn);
                        // IndexOf returns −1 for a handle bar, which is not in ControlPoints, so
                        // no handles are collapsed for it.
                        Int32 i = pAnn.ControlPoints.IndexOf(ControlPoint);
                        if (i >= 0)
                        {
                            GetPath(i, out List<PolyPointItem> points, out Int32 realIndex);
                            if (points != null && realIndex >= 0)
                            {
                                points[realIndex].ControlPointPrev = points[realIndex].Point;
                                points[realIndex].ControlPointNext = points[realIndex].Point;
                            }
                        }
                    }
                }
            }
            ControlPointGroupInit();
        }

        /// <summary>
        /// Drag step. ProcessPoint edits the working copy with invalidation on and returns the
        /// snapped point. The following BuildPoints does nothing unless the annotation's point
        /// count changed. If the annotation is neither a polyline nor a polygon, m_ePolyType keeps
        /// its previous value.
        /// </summary>
        public override void TouchMoveControlPoint(ControlPoint pControlPoint ,BBPointF pScreenPoint)
        {
            BBPointF oldPoint = m_oScreenPoint;
            m_oScreenPoint = pScreenPoint;
            if (pControlPoint.Annotation is AnnotationPolyline)
            {
                m_ePolyType = PolyTypeEnum.Line;
            }
            if (pControlPoint.Annotation is AnnotationPolygon)
            {
                m_ePolyType = PolyTypeEnum.Polygon;
                if ((pControlPoint.Annotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
                {
                    m_ePolyType = PolyTypeEnum.Cloud;
                }
            }
            AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
            ProcessPoint(pAnnPoly, pControlPoint, pScreenPoint, true);
            BuildPoints(pAnnPoly);
            RefreshRectangle();
        }

        /// <summary>
        /// Covers only the main working copy's bounding box, converted to screen space; alternate
        /// paths are not included. m_oPoints must not be null.
        /// </summary>
        public override BBRectangleF GetScreenRefreshRectangle()
        {
            return DocumentCanvas.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(m_oPoints));
        }

        /// <summary>
        /// Commits a drag. With no active document context it returns before Reset. Vertex and
        /// handle balls are committed here, and all other ball types go to the group scaling
        /// commit. If the working copy fails ValidatePoints, nothing is written, but Reset and the
        /// redraw still run.
        /// </summary>
        public override void TouchUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            ClearMagnifierView();
            IDocumentCanvas dc = DocumentCanvas;
            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
            if (ctx == null) { return; }
            AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
            if (pControlPoint.BallType == ControlPoint.TypeEnum.Point)
            {
                // Runs the same snapping as the drag, without invalidation, so the committed
                // position matches the final preview. The result is a screen point, so it is
                // converted to PDF.
                BBPointF oPoint = ProcessPoint(pAnnPoly, pControlPoint, pScreenPoint, false);
                BBPointF oPointToMove = dc.ScreenToPDF(oPoint);
                if (ValidatePoints(pAnnPoly))
                {
                    if (m_bConvertingPoint)
                    {
                        if (pControlPoint is ControlPointHandleBar)
                        {
                            // In converting mode a dragged handle bar is committed by the
                            // annotation's own handle move.
                            pAnnPoly.MoveControlPointHandleBar(pControlPoint as ControlPointHandleBar, oPointToMove, false);
                        }
                        else
                        {
                            Int32 i = pAnnPoly.ControlPoints.IndexOf(pControlPoint);
                            if (i >= 0)
                            {
                                pAnnPoly.GetPath(i, out List<PolyPointItem> points, out Int32 realIndex);
                                if (points == null || realIndex < 0)
                                {
                                    // Leaves before Reset and the redraw, so the working state is
                                    // kept.
                                    return;
                                }
                                PolyPointItem ppi = points[realIndex];
                                // The annotation stores points in its own space, so the drag
                                // position goes back through the matrix before it is written.
                                BBPointF backPoint = pAnnPoly.BackThroughTheAAMatrix(oPointToMove);

                                // In this class each direct change to the annotation's point lists
                                // is preceded by Edit.
                                pAnnPoly.Edit();

                                // A dragged anchor in converting mode becomes the next handle, and
                                // the previous handle is placed by GetLineIndent using the anchor
                                // and the handle, at the same length. On an open path the last
                                // vertex gets no next handle and the first gets no previous
                                // handle, because those segments do not exist.
                                if (pAnnPoly.IsClosed || realIndex < points.Count - 1)
                                {
                                    ppi.ControlPointNext = backPoint;
                                }

                                if (pAnnPoly.IsClosed || realIndex > 0)
                                {
                                    ppi.ControlPointPrev = GraphicUtil.GetLineIndent(ppi.Point, backPoint, GraphicUtil.LineLength(ppi.Point, backPoint));
                                }

                                // After the point change: re-pick the anchor control point,
                                // reformat the measurement without the flag, and rebuild the
                                // annotation.
                                pAnnPoly.SetFirstControlPointAsAnchor();

                                pAnnPoly.ReformatMeasure(false);

                                pAnnPoly.Rebuild();
                            }
                        }
                    }
                    else
                    {
                        // Guards against a move that would put the vertex on top of every other
                        // control point. When all compared control points already coincide with
                        // the target, the method returns without moving, resetting or redrawing.
                        Boolean bClosedLoop = true;
                        List<ControlPoint> lstctrl = pControlPoint.Annotation.ControlPoints;
                        // When Cloud9Friend is null, the last four entries of the control-point
                        // list are left out of the comparison. With four or fewer control points
                        // in that case the loop never runs, so bClosedLoop stays true and the move
                        // is always skipped.
                        Int32 subtract = pAnnPoly.Cloud9Friend == null ? 4 : 0;
                        for (Int32 i = 0; i < lstctrl.Count - subtract; i++)
                        {
                            if (lstctrl[i] != pControlPoint &&
                                GraphicUtil.ComparePoints(lstctrl[i].PointF, oPointToMove) == false)
                            {
                                bClosedLoop = false;
                                break;
                            }
                        }
                        if (bClosedLoop) { return; }
                        pAnnPoly.MoveControlPoint(pControlPoint, oPointToMove);
                    }
                }
            }
            else
            {
                TouchUpControlPointGroup(pControlPoint, pScreenPoint);
            }

            // A cloud that belongs to a cloud-plus item also gets its callout anchor and start
            // updated after the commit.
            if (AInteractionBase.DetermineCloudPlusItemType(pAnnPoly) == CloudPlusItemType.Cloud)
            {
                EditCloudPlus.UpdateCalloutAnchorAndStart(pAnnPoly.Cloud9Friend);
            }

            Reset();
            RedrawSelectedAnnotation();
        }

        /// <summary>
        /// Every path (main and each alternate) must pass on its own, and the first failure stops
        /// the check.
        /// </summary>
        protected virtual Boolean ValidatePoints(AnnotationPolyBase pAnnPoly)
        {
            if (!ValidatePoints(pAnnPoly, m_oPoints)) { return false; }
            if (m_oPointsAlternate != null)
            {
                foreach (List<PolyPointItem> alt in m_oPointsAlternate)
                {
                    if (!ValidatePoints(pAnnPoly, alt)) { return false; }
                }
            }
            return true;
        }

        /// <summary>
        /// Rules per path: 0 or 1 points are invalid. An open two-point path is valid. A closed
        /// two-point path is valid only if some point has a handle, since otherwise both segments
        /// are the same straight line. Three or more points are always valid.
        /// </summary>
        Boolean ValidatePoints(AnnotationPolyBase pAnnPoly, List<PolyPointItem> pPoints)
        {
            switch (pPoints.Count)
            {
                case 0:
                case 1:
                    return false;
                case 2:
                    if (!pAnnPoly.IsClosed) { return true; }
                    foreach (PolyPointItem ppi in pPoints)
                    {
                        if (ppi.HasControlPointPrev || ppi.HasControlPointNext)
                        {
                            return true;
                        }
                    }
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Draws the preview of one path in black, in screen space. A segment becomes a cubic
        /// Bezier when the start point has a next handle or the end point has a previous handle. A
        /// missing handle falls back to its endpoint, and a segment with no handles is a straight
        /// line. A path with fewer than two points draws nothing.
        /// </summary>
        void PaintPath(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, List<PolyPointItem> pPoints)
        {
            if (pPoints.Count > 1)
            {
                for (int i = 0; i < pPoints.Count - 1; i++)
                {
                    PolyPointItem a = pPoints[i];
                    PolyPointItem b = pPoints[i + 1];
                    BBPointF p0 = pDocumentCanvas.PDFToScreen(a.Point);
                    BBPointF p3 = pDocumentCanvas.PDFToScreen(b.Point);

                    BBPointF p1 = p0, p2 = p3;
                    Boolean n = a.HasControlPointNext;
                    if (n) { p1 = pDocumentCanvas.PDFToScreen(a.ControlPointNext); }
                    Boolean p = b.HasControlPointPrev;
                    if (p) { p2 = pDocumentCanvas.PDFToScreen(b.ControlPointPrev); }

                    pGraphics.StrokeColor = BBColor.Black;
                    if (n || p)
                    {
                        pGraphics.DrawBezier(p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
                    }
                    else
                    {
                        pGraphics.DrawLine(p0, p3);
                    }
                }

                // The closing segment runs from the last point, using its next handle, to the
                // first point, using its previous handle. It is drawn for polygons and clouds but
                // not for polylines.
                if (m_ePolyType != PolyTypeEnum.Line)
                {
                    PolyPointItem s = pPoints[0];
                    PolyPointItem e = pPoints[pPoints.Count - 1];
                    BBPointF start = pDocumentCanvas.PDFToScreen(e.Point);
                    BBPointF end = pDocumentCanvas.PDFToScreen(s.Point);

                    BBPointF start_ctrl = start, end_ctrl = end;
                    Boolean hasNextCtrl = e.HasControlPointNext;
                    if (hasNextCtrl) { start_ctrl = pDocumentCanvas.PDFToScreen(e.ControlPointNext); }
                    Boolean hasPrevCtrl = s.HasControlPointPrev;
                    if (hasPrevCtrl) { end_ctrl = pDocumentCanvas.PDFToScreen(s.ControlPointPrev); }

                    pGraphics.StrokeColor = BBColor.Black;
                    if (hasNextCtrl || hasPrevCtrl)
                    {
                        pGraphics.DrawBezier(start.X, start.Y, start_ctrl.X, start_ctrl.Y, end_ctrl.X, end_ctrl.Y, end.X, end.Y);
                    }
                    else
                    {
                        pGraphics.DrawLine(start, end);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the working-copy preview instead of the annotation while a control point is
        /// active. It does nothing until the main copy has at least two points. After the paths it
        /// adds handle lines and updates the magnifier.
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            IDocumentCanvas dc = DocumentCanvas;

            m_oControlPoint = pControlPoint;

            if (m_oPoints != null && m_oPoints.Count > 1)
            {
                PaintPath(dc, pGraphics, m_oPoints);

                if (m_oPointsAlternate != null)
                {
                    foreach (List<PolyPointItem> alt in m_oPointsAlternate)
                    {
                        PaintPath(dc, pGraphics, alt);
                    }
                }

                // For a handle bar, the vertex it belongs to is found through Reference. The
                // dragged handle's line is drawn from the working copy. The opposite handle's line
                // is drawn as well when the annotation's own point is smooth, because
                // ProcessPointNorm moves that handle too.
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar cpHandleBar = pControlPoint as ControlPointHandleBar;
                    Int32 i = pControlPoint.Annotation.ControlPoints.IndexOf(cpHandleBar.Reference);
                    if (i >= 0)
                    {
                        GetPath(i, out List<PolyPointItem> points, out Int32 realIndex);
                        if (points != null && realIndex >= 0)
                        {
                            PolyPointItem ppi = points[realIndex];
                            BBPointF p0 = dc.PDFToScreen(ppi.Point);
                            AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
                            pAnnPoly.GetPath(i, out List<PolyPointItem> annPoints, out Int32 realIndex2);
                            Boolean isSmooth = annPoints != null && realIndex2 >= 0 && annPoints[realIndex2].IsSmooth;

                            pGraphics.StrokeColor = BBColor.Black;
                            switch (cpHandleBar.Direction)
                            {
                                case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                    pGraphics.DrawLine(p0, dc.PDFToScreen(ppi.ControlPointPrev));
                                    if (isSmooth)
                                    {
                                        pGraphics.DrawLine(p0, dc.PDFToScreen(ppi.ControlPointNext));
                                    }
                                    break;
                                case ControlPointHandleBar.HandlerBarDirectionEnu.Next:

                                    pGraphics.DrawLine(p0, dc.PDFToScreen(ppi.ControlPointNext));
                                    if (isSmooth)
                                    {
                                        pGraphics.DrawLine(p0, dc.PDFToScreen(ppi.ControlPointPrev));
                                    }
                                    break;
                            }
                        }
                    }
                }

                // While converting, both handle lines of the vertex are shown. For a handle bar
                // IndexOf gives −1, which GetPath maps to a negative local index, so nothing is
                // drawn here.
                if (m_bConvertingPoint)
                {
                    AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
                    Int32 i = pAnnPoly.ControlPoints.IndexOf(pControlPoint);
                    GetPath(i, out List<PolyPointItem> points, out Int32 realIndex);
                    if (points != null && realIndex >= 0)
                    {
                        pGraphics.StrokeColor = BBColor.Black;
                        PolyPointItem ppi = points[realIndex];
                        BBPointF p0 = dc.PDFToScreen(ppi.Point);
                        pGraphics.DrawLine(p0, dc.PDFToScreen(ppi.ControlPointPrev));
                        pGraphics.DrawLine(p0, dc.PDFToScreen(ppi.ControlPointNext));
                    }
                }

                // Radius balls never drive the magnifier. m_oScreenPoint stays empty until the
                // first touch-move.
                if (pControlPoint.BallType != ControlPoint.TypeEnum.Radius && !m_oScreenPoint.IsEmpty)
                {
                    m_bIsMeasure = (pControlPoint.Annotation as AnnotationPolyBase).IsMeasure;
                    MagnifierPoint = m_oScreenPoint;
                }
            }
        }

        /// <summary>
        /// Screen-space bounding box of the main working copy, grown by 2 on each side and rounded
        /// to integers.
        /// </summary>
        protected virtual BBRectangle GetRectangle()
        {
            BBRectangleF ret = DocumentCanvas.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(m_oPoints));
            ret.Inflate(2.0f, 2.0f);

            return BBRectangle.Round(ret);
        }

        /// <summary>
        /// Finds the flat index of the dragged ball and dispatches to the vertex logic or the
        /// scaling logic. A handle bar is not in ControlPoints, so its Reference gives the index.
        /// When neither is found, it returns BBPoint.Empty, which converts to the returned
        /// BBPointF, and changes nothing.
        /// </summary>
        protected BBPointF ProcessPoint(AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, Boolean pInvalidate)
        {
            // Refreshes the working copies first, so the index refers to the current points.
            BuildPoints(pAnn);

            Int32 index = pAnn.ControlPoints.IndexOf(pControlPoint);
            if (index == -1)
            {
                // not in the control point list, maybe this is the barbell control point
                ControlPointHandleBar cpHandleBar = pControlPoint as ControlPointHandleBar;
                if (cpHandleBar != null)
                {
                    ControlPoint point = cpHandleBar.Reference;
                    index = pAnn.ControlPoints.IndexOf(point);
                }
            }

            if (index == -1)
            {
                return BBPoint.Empty;
            }

            if (pControlPoint.BallType == ControlPoint.TypeEnum.Point)
            {
                return ProcessPointNorm(pAnn, pControlPoint, pScreenPoint, index, pInvalidate);
            }

            return ProcessPointScale(pAnn, pControlPoint, pScreenPoint, pInvalidate);
        }

        /// <summary>
        /// Computes the snapped PDF position of the pointer and applies it to the working copy. It
        /// returns that position in screen space. Along the way it updates the live measurement
        /// readout.
        /// </summary>
        protected virtual BBPointF ProcessPointNorm(AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, Int32 pIndex, Boolean pInvalidate)
        {
            IDocumentCanvas dc = DocumentCanvas;
            
            BBPointF point = dc.ScreenToPDF(pScreenPoint);
            // With SHIFT held, a handle bar first tries to snap to a horizontal or vertical handle
            // whose length is KAPPA times the offset to the neighbouring vertex on that side. Any
            // other drag, or a handle that did not snap, is constrained by GetShiftPoint against
            // the ball's current position (for a handle bar, its anchor's position) and then
            // grid-snapped.
            if (SHIFTDown)
            {
                Boolean didSnap = false;
                BBPointF lastPoint = pControlPoint.PointF;
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar cpHandleBar = pControlPoint as ControlPointHandleBar;
                    lastPoint = cpHandleBar.Reference.PointF;
                    Int32 i = pAnn.ControlPoints.IndexOf(cpHandleBar.Reference);
                    GetPath(i, out List<PolyPointItem> points, out Int32 realIndex);
                    if (points == null || realIndex < 0)
                    {
                        return BBPointF.Empty;
                    }
                    BBPointF anchorPoint = points[realIndex].Point;
                    BBPointF otherControlPoint = BBPointF.Empty;
                    Boolean found = false;
                    switch (cpHandleBar.Direction)
                    {
                        // The neighbour on the previous side is the point before. At the start of
                        // a closed path it wraps to the last point; on an open path there is none,
                        // so no handle snap is tried.
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            if (realIndex > 0)
                            {
                                otherControlPoint = points[realIndex - 1].Point;
                                found = true;
                            }
                            else if (pAnn.IsClosed)
                            {
                                otherControlPoint = points[points.Count - 1].Point;
                                found = true;
                            }
                            break;
                        // The neighbour on the next side is the point after. It wraps to the first
                        // point on a closed path.
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            if (realIndex < points.Count - 1)
                            {
                                otherControlPoint = points[realIndex + 1].Point;
                                found = true;
                            }
                            else if (pAnn.IsClosed)
                            {
                                otherControlPoint = points[0].Point;
                                found = true;
                            }
                            break;
                    }
                    if (found)
                    {
                        Single cpWidth = otherControlPoint.X - anchorPoint.X;
                        Single cpHeight = otherControlPoint.Y - anchorPoint.Y;
                        // Only tried when the neighbour differs from the anchor in both X and Y.
                        // Example: anchor (0,0) and neighbour (100,50) give candidates (100·KAPPA,
                        // 0) and (0, 50·KAPPA). The horizontal candidate wins when the pointer is
                        // within ADD_SENSITIVITY in X and within snapLenY in Y.
                        if (BBMath.Equals(cpWidth, 0.0f) == false && BBMath.Equals(cpHeight, 0.0f) == false)
                        {
                            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
                            // The preference's snap sensitivity is divided by the zoom factor
                            // (document scale × BaseScaleX), so the Y tolerance shrinks as the
                            // view zooms in.
                            Single snapLenY = Mirilix.PDF.APreferences.Keg.SnapSensitivity / (ctx.Scale * Mirilix.Framework.Redline.BaseScaleX);

                            BBPointF horizPoint = new BBPointF(anchorPoint.X + cpWidth * GraphicUtil.KAPPA, anchorPoint.Y);
                            BBPointF vertPoint = new BBPointF(anchorPoint.X, anchorPoint.Y + cpHeight * GraphicUtil.KAPPA);

                            if (Math.Abs(point.X - horizPoint.X) < ADD_SENSITIVITY && Math.Abs(point.Y - horizPoint.Y) < snapLenY)
                            {
                                point = horizPoint;
                                didSnap = true;
                            }
                            else if (Math.Abs(point.X - vertPoint.X) < ADD_SENSITIVITY && Math.Abs(point.Y - vertPoint.Y) < snapLenY)
                            {
                                point = vertPoint;
                                didSnap = true;
                            }
                        }
                    }
                }
                if (didSnap == false)
                {
                    BBPointF shiftPoint = GetShiftPoint(point, lastPoint);
                    point = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(dc, shiftPoint, true, true, pInvalidate);
                }
            }
            else
            {
                // Without SHIFT, snapping happens in screen space and the result is converted to
                // PDF.
                point = dc.ScreenToPDF(AApplicationBase.Core.UnitsManager.GetSnapPointScreen(dc, pScreenPoint, true, true, pInvalidate));
            }

            GetPath(pIndex, out List<PolyPointItem> pointList, out Int32 pointIndex);
            if (pointList == null || pointIndex < 0)
            {
                return BBPointF.Empty;
            }

            PolyPointItem ppi = pointList[pointIndex];
            // In converting mode a handle bar sets only its own handle. A dragged vertex sets its
            // next handle to the pointer and places the previous handle with GetLineIndent at the
            // same length. When the pointer sits exactly on the anchor the length is zero, so the
            // handles are left as they are.
            if (m_bConvertingPoint)
            {
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar cpHandleBar = pControlPoint as ControlPointHandleBar;
                    switch (cpHandleBar.Direction)
                    {
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            ppi.ControlPointPrev = point;
                            break;
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            ppi.ControlPointNext = point;
                            break;
                    }
                }
                else
                {
                    Single curveLength = GraphicUtil.LineLength(ppi.Point, point);

                    if (BBMath.Equals(0.0f, curveLength) == false)
                    {
                        ppi.ControlPointNext = point;
                        ppi.ControlPointPrev = GraphicUtil.GetLineIndent(ppi.Point, point, curveLength);
                    }
                }
            }
            else
            {
                // In normal mode a handle bar sets its handle. If the annotation's point is
                // smooth, the opposite handle is re-aimed with GetLineIndent from the new handle
                // while keeping its own current length. A vertex is shifted by its offset to the
                // target through Offset.
                if (pControlPoint is ControlPointHandleBar)
                {
                    pAnn.GetPath(pIndex, out List<PolyPointItem> annPoints, out Int32 realIndex);
                    Boolean isSmooth = annPoints != null && realIndex >= 0 && annPoints[realIndex].IsSmooth;
                    
                    ControlPointHandleBar cpHandleBar = pControlPoint as ControlPointHandleBar;
                    switch (cpHandleBar.Direction)
                    {
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            ppi.ControlPointPrev = point;
                            if (isSmooth)
                            {
                                ppi.ControlPointNext = GraphicUtil.GetLineIndent(ppi.Point, point, GraphicUtil.LineLength(ppi.ControlPointNext, ppi.Point));
                            }
                            break;
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            ppi.ControlPointNext = point;
                            if (isSmooth)
                            {
                                ppi.ControlPointPrev = GraphicUtil.GetLineIndent(ppi.Point, point, GraphicUtil.LineLength(ppi.ControlPointPrev, ppi.Point));
                            }
                            break;
                    }
                }
                else
                {
                    Single width = point.X - ppi.Point.X;
                    Single height = point.Y - ppi.Point.Y;

                    ppi.Offset(width, height);
                }
            }
            
            // Live readouts come from the edited working copy, not from the annotation.
            UpdateMeasureTotals(pAnn);
            
            return dc.PDFToScreen(point);
        }

        /// <summary>
        /// Sends the current working-copy measurement to the interactor. An angle measure uses the
        /// first three points of the main path and needs at least three. A perimeter measure uses
        /// the main path. An area measure reports volume, using the measurement manager's depth,
        /// when its intent is Volume, and area otherwise. Annotations without a Measure report
        /// nothing.
        /// </summary>
        void UpdateMeasureTotals(Annotation pAnn)
        {
            AnnotationPolyline pMarkupPolyLine = pAnn as AnnotationPolyline;
            if (pMarkupPolyLine != null && pMarkupPolyLine.Measure != null && pMarkupPolyLine is AnnotationMeasureAngle && m_oPoints.Count >= 3)
            {
                m_oSetMeasurementsInteractor.SetAngle(m_oPoints[0].Point, m_oPoints[1].Point, m_oPoints[2].Point);
            }
            else if (pMarkupPolyLine != null && pMarkupPolyLine.Measure != null && pMarkupPolyLine is AnnotationMeasurePerimeter)
            {
                m_oSetMeasurementsInteractor.SetPerimeter(new PDFPolyPointList(this.m_oPoints), false);
            }

            AnnotationMeasureArea pMarkupPolygon = pAnn as AnnotationMeasureArea;
            if (pMarkupPolygon != null && pMarkupPolygon.Measure != null)
            {
                if (pMarkupPolygon.MeasureIntent == PolygonMeasureIntentEnum.Volume)
                {
                    m_oSetMeasurementsInteractor.SetVolume(new PDFPolyPointList(this.m_oPoints), AApplicationBase.Core.MeasurementManager.Depth);
                }
                else
                {
                    m_oSetMeasurementsInteractor.SetArea(new PDFPolyPointList(this.m_oPoints));
                }
            }
        }

        /// <summary>
        /// Scales the whole main path by dragging one corner while the opposite corner stays fixed.
        /// The work happens in the annotation's own space, so the pointer and the opposite control
        /// point are both taken back through the matrix. The scaled clones are then written,
        /// transformed, into m_oPoints. It returns the control point's unchanged position.
        /// </summary>
        BBPointF ProcessPointScale(AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, Boolean pInvalidate)
        {
            IDocumentCanvas dc = DocumentCanvas;

            BBRectangle invalidRect = pInvalidate ? GetRectangle() : BBRectangle.Empty;
            List<PolyPointItem> points = GetPoints(pAnn);
            BBPointF newPoint = dc.ScreenToPDF(pScreenPoint);
            newPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(dc, newPoint);
            newPoint = pAnn.BackThroughTheAAMatrix(newPoint);
            ControlPoint oppPoint = null;
            oppPoint = pAnn.GetOppositeControlPoint(pControlPoint);
            BBPointF backOpp = pAnn.BackThroughTheAAMatrix(oppPoint.PointF);

            // check for shift point
            // if we aren't changing the aspect ratio or the command wasn't
            // done from the keyboard (the user pressed SHIFT without the mouse moving)
            if (SHIFTDown == false || ForceAspectRatio)
            {
                newPoint = GetShiftPointGroup(newPoint, backOpp);
            }

            // The current box in the annotation's own space is the reference. dx/dy shift its
            // origin to the new box and sx/sy are the size ratios. Example: box (0,0,100,50)
            // dragged to (0,0,200,50) gives dx = dy = 0, sx = 2, sy = 1.
            BBRectangleF boundingBox = pAnn.BackThroughAAMatrixBox;

            BBRectangleF selectBox = BuildRectangleFromPoints(newPoint, backOpp);
            Single dx = selectBox.X - boundingBox.X;
            Single dy = selectBox.Y - boundingBox.Y;
            Single sx = selectBox.Width / boundingBox.Width;
            Single sy = selectBox.Height / boundingBox.Height;
            AnnotationPolyBase.MoveToBoundingBox(boundingBox, dx, dy, sx, sy, points);
            ProcessPointsThroughTheAAMatrix(pAnn, points);

            return pControlPoint.PointF;
        }

        /// <summary>
        /// Commits a scale-handle drag. Group control points go to the base class. Otherwise the
        /// new corner is recomputed as in ProcessPointScale and MoveControlPoint is called inside
        /// an annotation batch. The finally block runs on every exit, including the early returns:
        /// it clears GroupRect, ends the batch and redraws.
        /// </summary>
        protected override void TouchUpControlPointGroup(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            IDocumentCanvas dc = DocumentCanvas;

            try
            {
                if (pControlPoint.Group)
                {
                    base.TouchUpControlPointGroup(pControlPoint, pScreenPoint);
                    return;
                }

                Redline.Core.BatchAnnotationManager.Begin(pControlPoint.Annotation.Document, Resources.StrScaleGroup);

                AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
                if (pAnnPoly == null) { return; }
                BBPointF newPoint = dc.ScreenToPDF(pScreenPoint);
                newPoint = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(dc, newPoint);
                newPoint = pAnnPoly.BackThroughTheAAMatrix(newPoint);
                ControlPoint oppPoint = pAnnPoly.GetOppositeControlPoint(pControlPoint);
                BBPointF backOpp = pAnnPoly.BackThroughTheAAMatrix(oppPoint.PointF);

                if (AApplicationBase.Core.InputManagerInterface.SHIFTDown == false || ForceAspectRatio)
                {
                    newPoint = GetShiftPointGroup(newPoint, backOpp);
                }
                // When CompareWidthOrHeight reports true for the opposite corner and the new
                // point, nothing is moved.
                if (GraphicUtil.CompareWidthOrHeight(backOpp, newPoint)) { return; }

                // MoveControlPoint receives the point transformed forward again, unlike the
                // back-space values used for the constraint.
                newPoint = pAnnPoly.ThroughTheAAMatrix(newPoint);

                pAnnPoly.MoveControlPoint(pControlPoint, newPoint);
            }
            finally
            {
                GroupRect = BBRectangleF.Empty;
                Redline.Core.BatchAnnotationManager.End(pControlPoint.Annotation.Document);
                RedrawSelectedAnnotation();
            }
        }

        /// <summary>
        /// For a single poly annotation, the starting box of a scale drag is its bounding box in
        /// its own space. This is the space that ProcessPointScale and TouchUpControlPointGroup
        /// work in.
        /// </summary>
        protected override void ControlPointGroupInit()
        {
            if (this.ControlPoint.Group)
            {
                base.ControlPointGroupInit();
            }
            else
            {
                AnnotationPolyBase pAnnPoly = this.ControlPoint.Annotation as AnnotationPolyBase;

                if (pAnnPoly != null)
                {
                    GroupInitRect = pAnnPoly.BackThroughAAMatrixBox;
                }
            }
        }

        /// <summary>
        /// A click on the annotation body adds a vertex when SHIFT is held or Add mode is pending.
        /// The base class gets the first chance. SHIFT-add is refused unless
        /// IsPolyShiftCommandSupported allows it for the current selection.
        /// </summary>
        protected override Boolean SingleClick(Annotation pAnnotation, BBPointF pPoint)
        {
            if (base.SingleClick(pAnnotation, pPoint)) { return true; }

            AnnotationPolyBase pAnnPoly = pAnnotation as AnnotationPolyBase;
            if (pAnnPoly == null) { return false; }

            if (pAnnotation is AnnotationMeasureAngle || pAnnotation is AnnotationMeasureRadius || pAnnotation is AnnotationMeasureCount)
            {
                return false;
            }

            if (SHIFTDown && IsPolyShiftCommandSupported(DocumentCanvas, pAnnPoly) == false)
            {
                return false;
            }

            if (SHIFTDown || (ControlPointTracker.IsEditControlPoint && ControlPointTracker.EditControlPointType == EditControlPoint.EditControlPointEnu.Add))
            {
                return AddPoint(pAnnPoly, pPoint);
            }

            return false;
        }

        /// <summary>
        /// The SHIFT commands are allowed when nothing is selected, when exactly this annotation is
        /// selected, or when the selection is only a group that is this annotation or contains it.
        /// Every other selection refuses them.
        /// </summary>
        static Boolean IsPolyShiftCommandSupported(IDocumentCanvas pDocumentCanvas, AnnotationPolyBase pAnnPoly)
        {
            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
            if (ctx == null) { return false; }
            Int32 count = ctx.ActiveAnnotations.Count;
            if (count == 0) { }
            else if (count == 1)
            {
                if (ctx.ActiveAnnotation != pAnnPoly) { return false; }
            }
            else if (AnnotationMarkup.IsGroupOnly(ctx.ActiveAnnotations, out Annotation group, out List<AnnotationMarkup> groupAnnots))
            {
                if (pAnnPoly != group && !groupAnnots.Contains(pAnnPoly)) { return false; }
            }
            else { return false; }
            return true;
        }

        /// <summary>
        /// A click on a control point converts it while in converting mode, otherwise removes it
        /// under SHIFT or Subtract mode. The canvas is refreshed in every case through finally,
        /// even when nothing changed.
        /// </summary>
        protected override Boolean SingleClickControlPoint(ControlPoint pControlPoint)
        {
            try
            {
                AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;

                if (pAnnPoly is AnnotationMeasureAngle || pAnnPoly is AnnotationMeasureCount || pAnnPoly is AnnotationMeasureRadius)
                {
                    return false;
                }

                if (m_bConvertingPoint)
                {
                    return ConvertPoint(pAnnPoly, pControlPoint);
                }

                if (SHIFTDown || (ControlPointTracker.IsEditControlPoint && ControlPointTracker.EditControlPointType == EditControlPoint.EditControlPointEnu.Subtract))
                {
                    if (SHIFTDown && IsPolyShiftCommandSupported(DocumentCanvas, pAnnPoly) == false)
                    {
                        return false;
                    }

                    return SubtractPoint(pAnnPoly, pControlPoint);
                }

                return false;
            }
            finally
            {
                DocumentCanvas.RefreshFromInteraction();
            }
        }

        /// <summary>
        /// Hit test for the convert-to-arc command, done in the annotation's own space against its
        /// stored points. Only segments whose endpoints differ in both X and Y count, because the
        /// arc handles are built from that horizontal and vertical offset. The closing segment is
        /// checked only for closed paths, and alternate paths are checked the same way.
        /// </summary>
        public static Boolean CanConvertToArc(IDocumentCanvas pDocumentCanvas, AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
        {
            if (pAnnPoly.Locked || pAnnPoly.ReadOnly || pAnnPoly is AnnotationMeasureCount || pAnnPoly is AnnotationMeasureRadius) { return false; }
            if (!pAnnPoly.Document.DocSecurityFlags.CanComment) { return false; }
            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
            if (ctx == null) { return false; }
            // The zoom factor passed with ADD_SENSITIVITY lets the hit tolerance follow the view
            // scale.
            Single scale = ctx.Scale * Mirilix.Framework.Redline.BaseScaleX;
            BBPointF oPDFPoint = pDocumentCanvas.ScreenToPDF(pScreenPoint);
            Single t;
            BBPointF oPoint = pAnnPoly.BackThroughTheAAMatrix(oPDFPoint);

            Int32 pPoints = pAnnPoly.Points.Count;
            for (Int32 i = 1; i < pPoints; i++)
            {
                PolyPointItem a = pAnnPoly.Points[i - 1];
                PolyPointItem b = pAnnPoly.Points[i];

                if (!BBMath.Equals(a.Point.X, b.Point.X))
                {
                    if (!BBMath.Equals(a.Point.Y, b.Point.Y))
                    {
                        if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                        {
                            return true;
                        }
                    }
                }
            }

            if (pAnnPoly.IsClosed)
            {
                PolyPointItem a = pAnnPoly.Points[pPoints - 1];
                PolyPointItem b = pAnnPoly.Points[0];

                if (!BBMath.Equals(a.Point.X, b.Point.X))
                {
                    if (!BBMath.Equals(a.Point.Y, b.Point.Y))
                    {
                        if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                        {
                            return true;
                        }
                    }
                }
            }

            List<List<PolyPointItem>> pAlternateOppositeDirectionPaths = pAnnPoly.AlternatePaths;
            if (pAlternateOppositeDirectionPaths != null)
            {
                foreach (List<PolyPointItem> lstPPI in pAlternateOppositeDirectionPaths)
                {
                    pPoints = lstPPI.Count;
                    for (Int32 i = 1; i < pPoints; i++)
                    {
                        PolyPointItem a = lstPPI[i - 1];
                        PolyPointItem b = lstPPI[i];

                        if (!BBMath.Equals(a.Point.X, b.Point.X))
                        {
                            if (!BBMath.Equals(a.Point.Y, b.Point.Y))
                            {
                                if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    if (pAnnPoly.IsClosed)
                    {
                        PolyPointItem a = lstPPI[pPoints - 1];
                        PolyPointItem b = lstPPI[0];

                        if (!BBMath.Equals(a.Point.X, b.Point.X))
                        {
                            if (!BBMath.Equals(a.Point.Y, b.Point.Y))
                            {
                                if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hit test for inserting a vertex. Any segment counts, including horizontal and vertical
        /// ones. The test runs only when some trigger is active: SHIFT (for a supported selection),
        /// the context menu, the "AddControlPoint" interaction, or Add edit mode.
        /// </summary>
        public static Boolean CanInsertPoint(IDocumentCanvas pDocumentCanvas, AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint, Boolean pSHIFTDown, Boolean pContextMenu)
        {
            if (pAnnPoly is AnnotationMeasureAngle || pAnnPoly is AnnotationMeasureRadius || pAnnPoly is AnnotationMeasureCount) { return false; }
            if (pAnnPoly.Locked || pAnnPoly.ReadOnly) { return false; }
            if (!pAnnPoly.Document.DocSecurityFlags.CanComment) { return false; }

            if (pSHIFTDown && IsPolyShiftCommandSupported(pDocumentCanvas, pAnnPoly) == false)
            {
                return false;
            }

            if (pSHIFTDown || pContextMenu || AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key == "AddControlPoint" || (ControlPointTracker.IsEditControlPoint && ControlPointTracker.EditControlPointType == EditControlPoint.EditControlPointEnu.Add))
            {
                IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
                if (ctx == null) { return false; }
                Single scale = ctx.Scale * Mirilix.Framework.Redline.BaseScaleX;
                BBPointF oPDFPoint = pDocumentCanvas.ScreenToPDF(pScreenPoint);
                Single t;
                BBPointF oPoint = pAnnPoly.BackThroughTheAAMatrix(oPDFPoint);

                Int32 pPoints = pAnnPoly.Points.Count;
                for (Int32 i = 1; i < pPoints; i++)
                {
                    PolyPointItem a = pAnnPoly.Points[i - 1];
                    PolyPointItem b = pAnnPoly.Points[i];

                    if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                    {
                        return true;
                    }
                }

                if (pAnnPoly.IsClosed)
                {
                    PolyPointItem a = pAnnPoly.Points[pPoints - 1];
                    PolyPointItem b = pAnnPoly.Points[0];

                    if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                    {
                        return true;
                    }
                }

                List<List<PolyPointItem>> pAlternateOppositeDirectionPaths = pAnnPoly.AlternatePaths;
                if (pAlternateOppositeDirectionPaths != null)
                {
                    foreach (List<PolyPointItem> lstPPI in pAlternateOppositeDirectionPaths)
                    {
                        pPoints = lstPPI.Count;

                        for (Int32 i = 1; i < pPoints; i++)
                        {
                            PolyPointItem a = lstPPI[i - 1];
                            PolyPointItem b = lstPPI[i];

                            if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                            {
                                return true;
                            }
                        }

                        if (pAnnPoly.IsClosed)
                        {
                            PolyPointItem a = lstPPI[pPoints - 1];
                            PolyPointItem b = lstPPI[0];

                            if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, oPoint, ADD_SENSITIVITY, scale, out t))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Allows removal only for vertex and handle-bar balls on editable poly annotations, and
        /// only when SHIFT, the context menu, the "SubtractControlPoint" interaction or Subtract
        /// mode applies. A handle bar is removed by collapsing that handle, as SubtractPoint does.
        /// </summary>
        public static Boolean CanSubtractPoint(IDocumentCanvas pDocumentCanvas, ControlPoint pControlPoint, Boolean pSHIFTDown, Boolean pContextMenu)
        {
            Annotation pAnnotation = pControlPoint.Annotation;
            if (pAnnotation is AnnotationMeasureAngle || pAnnotation is AnnotationMeasureRadius || pAnnotation is AnnotationMeasureCount) { return false; }
            if (pAnnotation.Locked || pAnnotation.ReadOnly) { return false; }
            if (!pAnnotation.Document.DocSecurityFlags.CanComment) { return false; }
            if (pSHIFTDown && IsPolyShiftCommandSupported(pDocumentCanvas, pAnnotation as AnnotationPolyBase) == false)
            {
                return false;
            }
            if (pSHIFTDown || pContextMenu || AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key == "SubtractControlPoint" || (ControlPointTracker.IsEditControlPoint && ControlPointTracker.EditControlPointType == EditControlPoint.EditControlPointEnu.Subtract))
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Point)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same gating as CanSubtractPoint, but keyed on Ctrl, "ConvertControlPoint" or Convert
        /// mode. Handle bars cannot be converted from the context menu.
        /// </summary>
        public static Boolean CanConvertPoint(ControlPoint pControlPoint, Boolean pCTRLDown, Boolean pContextMenu)
        {
            Annotation pAnnotation = pControlPoint.Annotation;
            if (pAnnotation is AnnotationMeasureAngle || pAnnotation is AnnotationMeasureRadius || pAnnotation is AnnotationMeasureCount) { return false; }
            if (pAnnotation.Locked || pAnnotation.ReadOnly) { return false; }
            if (!pAnnotation.Document.DocSecurityFlags.CanComment) { return false; }
            if (pCTRLDown || pContextMenu || AApplicationBase.Core.InputManagerInterface.CurrentInteraction.Key == "ConvertControlPoint" || (ControlPointTracker.IsEditControlPoint && ControlPointTracker.EditControlPointType == EditControlPoint.EditControlPointEnu.Convert))
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Point)
                {
                    if (pContextMenu && pControlPoint is ControlPointHandleBar)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
		
        /// <summary>
        /// Tries every segment in flat-index order and converts the first one under the pointer.
        /// Example: a closed main path of 4 points gives (0,1), (1,2), (2,3), (3,0). An alternate
        /// path of 3 points after it gives (4,5), (5,6), (6,4).
        /// </summary>
        public Boolean ConvertToArc(AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
        {
            BBPointF oPDFPoint = DocumentCanvas.ScreenToPDF(pScreenPoint);
            if (pAnnPoly.Locked || pAnnPoly.ReadOnly) { return false; }
            if (!pAnnPoly.Document.DocSecurityFlags.CanComment) { return false; }

            BuildPoints(pAnnPoly);

            Int32 pPoints = m_oPoints.Count;

            for (Int32 i = 1; i < pPoints; i++)
            {
                if (TryConvertToArc(pAnnPoly, i - 1, i, oPDFPoint))
                {
                    return true;
                }
            }

            if (pAnnPoly.IsClosed)
            {
                if (TryConvertToArc(pAnnPoly, pPoints - 1, 0, oPDFPoint))
                {
                    return true;
                }
            }

            Int32 previousPoints = pPoints;

            if (m_oPointsAlternate != null)
            {
                foreach (List<PolyPointItem> alt in m_oPointsAlternate)
                {
                    pPoints = alt.Count;
                    for (Int32 i = 1; i < pPoints; i++)
                    {
                        if (TryConvertToArc(pAnnPoly, previousPoints + i - 1, previousPoints + i, oPDFPoint))
                        {
                            return true;
                        }
                    }

                    if (pAnnPoly.IsClosed)
                    {
                        if (TryConvertToArc(pAnnPoly, previousPoints + pPoints - 1, previousPoints, oPDFPoint))
                        {
                            return true;
                        }
                    }
                    // previousPoints stays the flat index of the current alternate path's first
                    // point, matching GetPath's numbering.
                    previousPoints += pPoints;
                }
            }
            return false;
        }
		
        /// <summary>
        /// Same traversal as ConvertToArc, but inserts a vertex into the first segment under the
        /// pointer.
        /// </summary>
        public Boolean AddPoint(AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
        {
            BBPointF oPDFPoint = DocumentCanvas.ScreenToPDF(pScreenPoint);
            if (pAnnPoly.Locked || pAnnPoly.ReadOnly) { return false; }
            if (!pAnnPoly.Document.DocSecurityFlags.CanComment) { return false; }

            BuildPoints(pAnnPoly);

            Int32 pPoints = m_oPoints.Count;

            for (Int32 i = 1; i < pPoints; i++)
            {
                if (TryInsertPoint(pAnnPoly, i - 1, i, oPDFPoint))
                {
                    return true;
                }
            }

            if (pAnnPoly.IsClosed)
            {
                if (TryInsertPoint(pAnnPoly, pPoints - 1, 0, oPDFPoint))
                {
                    return true;
                }
            }

            Int32 previousPoints = pPoints;

            if (m_oPointsAlternate != null)
            {
                foreach (List<PolyPointItem> alt in m_oPointsAlternate)
                {
                    pPoints = alt.Count;
                    for (Int32 i = 1; i < pPoints; i++)
                    {
                        if (TryInsertPoint(pAnnPoly, previousPoints + i - 1, previousPoints + i, oPDFPoint))
                        {
                            return true;
                        }
                    }

                    if (pAnnPoly.IsClosed)
                    {
                        if (TryInsertPoint(pAnnPoly, previousPoints + pPoints - 1, previousPoints, oPDFPoint))
                        {
                            return true;
                        }
                    }
                    previousPoints += pPoints;
                }
            }
            return false;
        }
        /// <summary>
        /// Both indices must fall in the same list, so a pair that crosses from one path into the
        /// next is rejected. The segment must also not be horizontal or vertical in the
        /// annotation's own space. The hit test uses the working-copy points against the pointer's
        /// PDF position.
        /// </summary>
        Boolean TryConvertToArc(AnnotationPolyBase pAnnPoly, Int32 pIndex1, Int32 pIndex2, BBPointF pPDFPoint)
        {
            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
            if (ctx == null) { return false; }
            Single scale = ctx.Scale * Mirilix.Framework.Redline.BaseScaleX;
            Int32 c, d;
            
            GetPath(pIndex1, out List<PolyPointItem> pointList1, out c);
            GetPath(pIndex2, out List<PolyPointItem> pointList2, out d);
            if (pointList1 == null || c < 0 || pointList2 == null || d < 0 || pointList1 != pointList2)
            {
                return false;
            }
            PolyPointItem a = pointList1[c];
            PolyPointItem b = pointList1[d];
            BBPointF aPDF = pAnnPoly.BackThroughTheAAMatrix(a.Point);
            BBPointF bPDF = pAnnPoly.BackThroughTheAAMatrix(b.Point);
            if (BBMath.Equals(aPDF.X, bPDF.X) == false && BBMath.Equals(aPDF.Y, bPDF.Y) == false)
            {
                BuildPoints(pAnnPoly);

                Single t;
                if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, pPDFPoint, ADD_SENSITIVITY, scale, out t))
                {
                    // get the absolute value of the width and scale it by kappa
                    Single absX = Math.Abs(bPDF.X - aPDF.X) * GraphicUtil.KAPPA;
                    // get the absolute value of the height and scale it by kappa
                    Single absY = Math.Abs(bPDF.Y - aPDF.Y) * GraphicUtil.KAPPA;

                    // The winding of the main working copy is inverted here, and the result
                    // decides which way the arc bulges.
                    Boolean pClockWise = !GraphicUtil.IsPolygonClockWise(m_oPoints);

                    // Each handle lies along one axis, with length KAPPA times the matching
                    // offset, pointing toward the other endpoint. Example: a = (0,0) and b =
                    // (100,50) with pClockWise true give next = (100·KAPPA, 0) and prev = (100, 50
                    // − 50·KAPPA). With pClockWise false the axes swap: next = (0, 50·KAPPA) and
                    // prev = (100 − 100·KAPPA, 50).
                    if (aPDF.X < bPDF.X)
                    {
                        if (aPDF.Y < bPDF.Y)
                        {
                            if (pClockWise)
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X + absX, aPDF.Y);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X, bPDF.Y - absY);
                            }
                            else
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X, aPDF.Y + absY);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X - absX, bPDF.Y);
                            }
                        }
                        else
                        {
                            if (pClockWise)
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X, aPDF.Y - absY);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X - absX, bPDF.Y);
                            }
                            else
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X + absX, aPDF.Y);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X, bPDF.Y + absY);
                            }
                        }
                    }
                    else
                    {
                        if (aPDF.Y < bPDF.Y)
                        {
                            if (pClockWise)
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X, aPDF.Y + absY);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X + absX, bPDF.Y);
                            }
                            else
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X - absX, aPDF.Y);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X, bPDF.Y - absY);
                            }
                        }
                        else
                        {
                            if (pClockWise)
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X - absX, aPDF.Y);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X, bPDF.Y + absY);
                            }
                            else
                            {
                                pointList1[c].ControlPointNext = new BBPointF(aPDF.X, aPDF.Y - absY);
                                pointList2[d].ControlPointPrev = new BBPointF(bPDF.X + absX, bPDF.Y);
                            }
                        }
                    }
                    // The new handles are copied onto the annotation's matching points only if the
                    // paths still validate.
                    if (ValidatePoints(pAnnPoly))
                    {
                        pAnnPoly.GetPath(pIndex1, out List<PolyPointItem> annPoints, out Int32 realIndex1);
                        pAnnPoly.GetPath(pIndex2, out annPoints, out Int32 realIndex2);
                        
                        pAnnPoly.Edit();

                        annPoints[realIndex1].ControlPointNext = pointList1[c].ControlPointNext;
                        annPoints[realIndex2].ControlPointPrev = pointList2[d].ControlPointPrev;

                        pAnnPoly.SetFirstControlPointAsAnchor();

                        pAnnPoly.ReformatMeasure(false);

                        pAnnPoly.Rebuild();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a vertex where the pointer meets the segment, at the parameter t found by the
        /// hit test. When the segment is curved, SplitBezier's halves replace the outer handles and
        /// give the new point its handles, which keeps the curve's shape. A straight segment gets a
        /// plain point. The results are taken back through the matrix before being stored on the
        /// annotation.
        /// </summary>
        Boolean TryInsertPoint(AnnotationPolyBase pAnnPoly, Int32 pIndex1, Int32 pIndex2, BBPointF pPDFPoint)
        {
            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
            if (ctx == null) { return false; }
            Single scale = ctx.Scale * Mirilix.Framework.Redline.BaseScaleX;
            Int32 c, d;
            
            GetPath(pIndex1, out List<PolyPointItem> pointList1, out c);
            GetPath(pIndex2, out List<PolyPointItem> pointList2, out d);
            if (pointList1 == null || c < 0 || pointList2 == null || d < 0 || pointList1 != pointList2)
            {
                return false;
            }
            PolyPointItem a = pointList1[c];
            PolyPointItem b = pointList1[d];
            Single t;
            if (GraphicUtil.TryFindNearestPointOnBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, pPDFPoint, ADD_SENSITIVITY, scale, out t))
            {
                Boolean hasControls = a.HasControlPointNext || b.HasControlPointPrev;

                GraphicUtil.SplitBezier(a.Point, a.ControlPointNext, b.ControlPointPrev, b.Point, t, out BBPointF[] ab, out BBPointF[] cd);
                pAnnPoly.Edit();
                pAnnPoly.GetPath(pIndex1, out List<PolyPointItem> annPoints, out Int32 realIndex1);
                pAnnPoly.GetPath(pIndex2, out annPoints, out Int32 realIndex2);
                if (hasControls)
                {
                    annPoints[realIndex1].ControlPointNext = pAnnPoly.BackThroughTheAAMatrix(ab[1]);
                    annPoints[realIndex2].ControlPointPrev = pAnnPoly.BackThroughTheAAMatrix(cd[2]);
                }
                PolyPointItem ppi = new PolyPointItem(pAnnPoly.BackThroughTheAAMatrix(ab[3]));
                if (hasControls)
                {
                    ppi.ControlPointPrev = pAnnPoly.BackThroughTheAAMatrix(ab[2]);
                    ppi.ControlPointNext = pAnnPoly.BackThroughTheAAMatrix(cd[1]);
                }
                // For an ordinary segment the point goes in just before the second endpoint. For
                // the closing segment (second index lower than the first) it is appended, which
                // puts it between the last and first points.
                if (pIndex2 > pIndex1)
                {
                    annPoints.Insert(realIndex2, ppi);
                }
                else
                {
                    annPoints.Add(ppi);
                }
                
                pAnnPoly.SetFirstControlPointAsAnchor();
                
                pAnnPoly.ReformatMeasure(false);
                
                pAnnPoly.Rebuild();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the edit on the working copy first and then repeats it on the annotation. A
        /// handle bar loses its handle, which collapses onto the anchor and makes that side
        /// straight. A vertex is removed. Any vertex or handle ball returns true even when
        /// validation fails and nothing is committed. Other ball types return false.
        /// </summary>
        public Boolean SubtractPoint(AnnotationPolyBase pAnnPoly, ControlPoint pControlPoint)
        {
            if (pAnnPoly.Locked || pAnnPoly.ReadOnly) { return false; }
            if (!pAnnPoly.Document.DocSecurityFlags.CanComment) { return false; }
			
            BuildPoints(pAnnPoly);
            switch (pControlPoint.BallType)
            {
                case ControlPoint.TypeEnum.Point:
                    if (pControlPoint is ControlPointHandleBar)
                    {
                        ControlPointHandleBar cpHandleBar = pControlPoint as ControlPointHandleBar;
                        Int32 i = pAnnPoly.ControlPoints.IndexOf(cpHandleBar.Reference);
                        if (i >= 0)
                        {
                            GetPath(i, out List<PolyPointItem> pointList1, out Int32 realIndex1);
                            if (pointList1 == null || realIndex1 < 0)
                            {
                                return false;
                            }
                            PolyPointItem ppi = pointList1[realIndex1];
                            switch (cpHandleBar.Direction)
                            {
                                case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                    ppi.ControlPointPrev = ppi.Point;
                                    break;
                                case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                    ppi.ControlPointNext = ppi.Point;
                                    break;
                            }
                            if (ValidatePoints(pAnnPoly))
                            {
                                pAnnPoly.GetPath(i, out List<PolyPointItem> pointList2, out Int32 realIndex2);
                                if (pointList2 == null || realIndex2 < 0)
                                {
                                    return false;
                                }
                                pAnnPoly.Edit();
                                PolyPointItem ppi2 = pointList2[realIndex2];
                                switch (cpHandleBar.Direction)
                                {
                                    case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                        ppi2.ControlPointPrev = ppi2.Point;
                                        break;
                                    case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                        ppi2.ControlPointNext = ppi2.Point;
                                        break;
                                }

                                pAnnPoly.SetFirstControlPointAsAnchor();

                                pAnnPoly.ReformatMeasure(false);

                                pAnnPoly.Rebuild();
                            }
                        }
                    }
                    else
                    {
                        Int32 i = pAnnPoly.ControlPoints.IndexOf(pControlPoint);
                        if (i >= 0)
                        {
                            GetPath(i, out List<PolyPointItem> pointList1, out Int32 realIndex1);
                            if (pointList1 == null || realIndex1 < 0)
                            {
                                return false;
                            }
                            // Removing from the working copy is a trial: ValidatePoints decides
                            // whether the annotation is changed. The working copy's count then
                            // differs from the annotation's, so the next BuildPoints rebuilds it
                            // either way.
                            pointList1.RemoveAt(realIndex1);
                            if (ValidatePoints(pAnnPoly))
                            {
                                pAnnPoly.GetPath(i, out List<PolyPointItem> pointList2, out Int32 realIndex2);
                                if (pointList2 == null || realIndex2 < 0)
                                {
                                    return false;
                                }
                                pAnnPoly.Edit();
                                pointList2.RemoveAt(realIndex2);

                                // fix the anchor point, in case we removed it
                                pAnnPoly.SetFirstControlPointAsAnchor();

                                pAnnPoly.ReformatMeasure(false);

                                pAnnPoly.Rebuild();
                            }
                        }
                    }

                    return true;
            }
            return false;
        }
		
        /// <summary>
        /// Toggles a vertex between curved and sharp. A point with any handle gets both handles
        /// collapsed onto it. A sharp point gets tangent handles from GetTangentLineFromCorner,
        /// using its neighbours and CONVERT_TO_CURVE_INDENT. The toggle is first tried on the
        /// working copy, and only if that validates is it recomputed from the annotation's own
        /// points and stored.
        /// </summary>
        public Boolean ConvertPoint(AnnotationPolyBase pAnnPoly, ControlPoint pControlPoint)
        {
            if (pAnnPoly.Locked || pAnnPoly.ReadOnly) { return false; }
            if (!pAnnPoly.Document.DocSecurityFlags.CanComment) { return false; }
			
            BuildPoints(pAnnPoly);

            Int32 i = pAnnPoly.ControlPoints.IndexOf(pControlPoint);
            {
                if (i >= 0)
                {
                    GetPath(i, out List<PolyPointItem> pointList1, out Int32 realIndex1);
                    if (pointList1 == null || realIndex1 < 0)
                    {
                        return false;
                    }
                    PolyPointItem ppi = pointList1[realIndex1];
                    if (ppi.HasControlPointPrev || ppi.HasControlPointNext)
                    {
                        ppi.ControlPointPrev = ppi.Point;
                        ppi.ControlPointNext = ppi.Point;
                    }
                    else
                    {
                        BBPointF n = default(BBPointF), p = default(BBPointF);
                        GraphicUtil.GetTangentLineFromCorner(pointList1, realIndex1, pAnnPoly.IsClosed, CONVERT_TO_CURVE_INDENT, ref n, ref p);

                        ppi.ControlPointPrev = n;
                        ppi.ControlPointNext = p;
                    }
                    if (ValidatePoints(pAnnPoly))
                    {
                        pAnnPoly.GetPath(i, out List<PolyPointItem> pointList2, out Int32 realIndex2);
                        if (pointList2 == null || realIndex2 < 0)
                        {
                            return false;
                        }
                        PolyPointItem ppi2 = pointList2[realIndex2];
                        pAnnPoly.Edit();
                        if (ppi2.HasControlPointNext || ppi2.HasControlPointPrev)
                        {
                            ppi2.ControlPointPrev = ppi2.Point;
                            ppi2.ControlPointNext = ppi2.Point;
                        }
                        else
                        {
                            BBPointF n = default(BBPointF), p = default(BBPointF);
                            GraphicUtil.GetTangentLineFromCorner(pointList2, realIndex2, pAnnPoly.IsClosed, CONVERT_TO_CURVE_INDENT, ref n, ref p);

                            ppi2.ControlPointPrev = n;
                            ppi2.ControlPointNext = p;
                        }

                        pAnnPoly.SetFirstControlPointAsAnchor();

                        pAnnPoly.ReformatMeasure(false);

                        pAnnPoly.Rebuild();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Draws a measurement caption as it is dragged, once the pointer has moved the minimum
        /// distance. The caption moves with the drag end point. It is shifted by the change in
        /// caption anchor between the previous and current mouse segment or text command and kept
        /// at the grab offset. It is then rotated, centred, scaled to the zoom and turned with the
        /// view rotation. The pGraphics transform is changed in place.
        /// </summary>
        protected void DoPaint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, IDocumentContext pDc, Int32 pMouseSegmentIndex, APDFTextCommand pMouseTextCommand, Annotation pAnnotation, BBPointF pCaptionPosition, Single pRotation, Single pDragCaptionRotation, PDFTextData pTextData, PDFRichText pPDFRichText, Boolean pMovingCaption)
        {
            if (pMovingCaption && MovedMinimumDistance == false) { return; }

            BBPointF lastDragCaptionPosition = MeasurementHelpers.GetDragCaptionPosition(_mouseSegmentIndex, pAnnotation, pCaptionPosition, _mouseTextCommand);
            BBPointF currDragCaptionPosition = MeasurementHelpers.GetDragCaptionPosition(pMouseSegmentIndex, pAnnotation, pCaptionPosition, pMouseTextCommand);

            // The difference between the anchors for the old and new segment or text command lets
            // the caption jump when the pointer moves onto a different segment.
            BBPointF deltaDragCaptionPosition = currDragCaptionPosition - lastDragCaptionPosition;

            BBPointF pDragCaptionPosition = pDocumentCanvas.ScreenToPDF(EndPoint);

            BBPointF tempCaptionPos = pDocumentCanvas.PDFToScreen(new BBPointF(pDragCaptionPosition.X + deltaDragCaptionPosition.X - _captionGrabOffset.X, pDragCaptionPosition.Y + deltaDragCaptionPosition.Y - _captionGrabOffset.Y));

            BBMatrix mtxUnrotated = BBMatrix.Identity;

            Single rotation = pRotation;

            UpdateMatrixAndCaptionPos(pDocumentCanvas, rotation, pAnnotation.Rect, ref mtxUnrotated, ref tempCaptionPos);

            Single scaleX = pDc.Scale * Mirilix.Framework.Redline.BaseScaleX;
            Single scaleY = pDc.Scale * Mirilix.Framework.Redline.BaseScaleY;

            BBMatrix mtx = BBMatrix.Identity;
            // The extra rotation applies only when pDragCaptionRotation is not 9999 and segment
            // text is not being dragged. It turns the caption by 360 − rotation +
            // pDragCaptionRotation around its position.
            if (pDragCaptionRotation != 9999.0f && IsDraggingSegmentText == false)
            {
                mtx.RotateAt(360.0f - rotation + pDragCaptionRotation, tempCaptionPos);
            }

            MeasurementHelpers.UpdateDraggingMatrixWithRotation(tempCaptionPos, IsDraggingSegmentText, pMouseTextCommand, pAnnotation.Page, mtx);

            // Shifting by half the caption size times the scale centres the caption on
            // tempCaptionPos before drawing in caption units.
            mtx.Translate(tempCaptionPos.X - _captionSize.Width / 2.0f * scaleX, tempCaptionPos.Y - _captionSize.Height / 2.0f * scaleY);
            mtx.Scale(scaleX, scaleY);
            mtx.Rotate(pDc.Rotation);

            pGraphics.MultiplyTransform(mtx);

            BBRectangleF rect = new BBRectangleF(0, 0, _captionSize.Width, _captionSize.Height);

            PDFRichText pdfRichTextMouse = null;
            String mouseText = String.Empty;

            MeasurementHelpers.UpdateMouseText(pTextData, pMouseTextCommand, pPDFRichText, ref pdfRichTextMouse, ref mouseText);

            // Nothing is drawn unless UpdateMouseText produced rich text for the current mouse
            // text command.
            if (pdfRichTextMouse != null)
            {
                pdfRichTextMouse.Render(pGraphics, rect, ARTRenderer.RenderModeEnu.SkiaSharp, ARTRenderer.DisplayModeEnu.Normal_Measure);
            }
        }

        /// <summary>
        /// The magnifier shows when the markup preference is on, or when the last painted
        /// annotation was a measurement.
        /// </summary>
        public override Boolean ShouldDrawMagnifier
        {
            get
            {
                return ApplePreferences.Keg.MagnifierViewOnMarkup || m_bIsMeasure;
            }
        }
    }
}
