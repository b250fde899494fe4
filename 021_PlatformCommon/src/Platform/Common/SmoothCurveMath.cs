/*
 * Turns a stream of touch points into a smoothed stroke. Each AddPoint call starts a new stroke,
 * records its first point and creates the shared CGPath if needed. Each AddPointDrag call appends
 * a point, and once four points are buffered it adds a quadratic segment that ends at a midpoint.
 * Raw points are kept per stroke in Points, while the five-slot buffer and the counter carry the
 * unfinished tail between calls. DrawRemainingTouches flushes that tail when the stroke ends, and
 * AddPoint must come before AddPointDrag because AddPointDrag writes into the last stroke list.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;
using CoreGraphics;
using System.Collections.Generic;
using Platform.Common;

namespace Platform.Common
{
    public class SmoothCurveMath
    {
        /// <summary>
        /// One list per stroke. Each inner list holds that stroke's points, in PDF coordinates when
        /// they were supplied and in screen coordinates otherwise.
        /// </summary>
        private List<List<BBPointF>> m_oPoints;
        /// <summary>
        /// Sliding buffer of screen points for the segment being built, with m_iCtr indexing the
        /// newest point. Through AddPoint and AddPointDrag the counter is pulled back to 2 whenever
        /// it reaches 3, so only slots 0 to 3 are written.
        /// </summary>
        private BBPointF[] m_oPointsToDraw;
        private CGPath m_oPathToDraw;
        /// <summary>
        /// Index of the newest buffered point; 0 right after AddPoint.
        /// </summary>
        private int m_iCtr;

        public SmoothCurveMath()
        {
            m_oPoints = new List<List<BBPointF>>();
            m_oPointsToDraw = new BBPointF[5];
            m_oPathToDraw = null;
        }

        public void AddPoint(BBPointF pPDFPoint, BBPointF pPoint)
        {
            m_oPoints.Add(new List<BBPointF>());
            // BBPointF.Empty means no PDF point was supplied, so the screen point is recorded
            // instead and every stroke still gets its first location.
            if (pPDFPoint != BBPointF.Empty)
            {
                m_oPoints[m_oPoints.Count - 1].Add(pPDFPoint);
            }
            else
            {
                m_oPoints[m_oPoints.Count - 1].Add(pPoint);
            }
            // Restarting the buffer at the new stroke's first point throws away any tail left from
            // an earlier stroke, so DrawRemainingTouches has to run before the next AddPoint if
            // that tail should be drawn.
            m_iCtr = 0;
            m_oPointsToDraw[0] = pPoint;

            // The path is created once and reused, so every stroke accumulates in the same CGPath
            // until PathToDraw is replaced.
            if (m_oPathToDraw == null)
            {
                m_oPathToDraw = new CGPath();
            }
        }

        /// <summary>
        /// Returns the start, control and end points of the segment just added to the path, or an
        /// empty list while fewer than four points are buffered.
        /// </summary>
        public List<BBPointF> AddPointDrag(BBPointF pPDFPoint, BBPointF pPoint)
        {
            if (pPDFPoint != BBPointF.Empty)
            {
                m_oPoints[m_oPoints.Count - 1].Add(pPDFPoint);
            }
            else
            {
                m_oPoints[m_oPoints.Count - 1].Add(pPoint);
            }
            m_iCtr++;
            m_oPointsToDraw[m_iCtr] = pPoint;

            return CreatePathFromMidPoints();
        }

        private List<BBPointF> CreatePathFromMidPoints()
        {
            List<BBPointF> path = new List<BBPointF>();
            // Trace with buffered points P0, P1, P2, P3: slot 2 becomes M1 = MidPoint(P1, P3) and
            // m = MidPoint(P1, M1). The curve runs from P0 through control P1 to m, and the buffer
            // then holds m, M1, P3 with the counter at 2.
            if (m_iCtr == 3)
            {
                m_oPointsToDraw[2] = GraphicUtil.MidPoint(m_oPointsToDraw[1], m_oPointsToDraw[3]);
                var m = GraphicUtil.MidPoint(m_oPointsToDraw[1], m_oPointsToDraw[2]);

                // Each segment starts with MoveToPoint at the end of the previous one, so segments
                // join end to end as separate subpaths.
                m_oPathToDraw.MoveToPoint(m_oPointsToDraw[0].ToPointF());
                m_oPathToDraw.AddQuadCurveToPoint((nfloat)m_oPointsToDraw[1].X, (nfloat)m_oPointsToDraw[1].Y, (nfloat)m.X, (nfloat)m.Y);
                // The three returned points let callers refresh only the area the new segment
                // covers.
                path.Add(m_oPointsToDraw[0]);
                path.Add(m_oPointsToDraw[1]);
                path.Add(m);

                // After this shift the next drag point lands in slot 3 again, and the next segment
                // starts exactly at m.
                m_oPointsToDraw[0] = m;
                m_oPointsToDraw[1] = m_oPointsToDraw[2];
                m_oPointsToDraw[2] = m_oPointsToDraw[3];
                m_iCtr = 2;
            }
            return path;
        }

        private List<BBPointF> CreatePath()
        {
            List<BBPointF> path = new List<BBPointF>();
            if (m_iCtr == 3)
            {
                m_oPointsToDraw[2] = GraphicUtil.MidPoint(m_oPointsToDraw[1], m_oPointsToDraw[3]);

                m_oPathToDraw.MoveToPoint(m_oPointsToDraw[0].ToPointF());
                m_oPathToDraw.AddQuadCurveToPoint((nfloat)m_oPointsToDraw[1].X, (nfloat)m_oPointsToDraw[1].Y, (nfloat)m_oPointsToDraw[2].X, (nfloat)m_oPointsToDraw[2].Y);
                path.Add(m_oPointsToDraw[0]);
                path.Add(m_oPointsToDraw[1]);
                path.Add(m_oPointsToDraw[2]);

                m_oPointsToDraw[0] = m_oPointsToDraw[2];
                m_oPointsToDraw[1] = GraphicUtil.MidPoint(m_oPointsToDraw[3], m_oPointsToDraw[2]);
                m_oPointsToDraw[2] = m_oPointsToDraw[3];
                m_iCtr = 2;
            }
            return path;
        }

        /*******
         *  when not 3, ctr will be 0, 1, or 2
         *  if ctr is 0, only 1 touch was received, draw a point there
         *  if ctr is 1, 2 touches were received, draw a line from the first point to the last point
         *  if ctr is 2, 3 touches were received, draw a curve from point 0 to point 2 with point 1 as the median point.
         ***********/
        public void DrawRemainingTouches()
        {
            // Nothing to flush if AddPoint was never called.
            if (m_oPathToDraw == null)
            {
                return;
            }
            // The single-point case is drawn as a full circle of radius 0.5 around the point, so a
            // tap still leaves a visible dot.
            if (m_iCtr == 0)
            {
                m_oPathToDraw.MoveToPoint(m_oPointsToDraw[0].ToPointF());
                m_oPathToDraw.AddArc((nfloat)m_oPointsToDraw[0].X, (nfloat)m_oPointsToDraw[0].Y, 0.5f, 0, 2 * (float)System.Math.PI, true);
            }
            else if (m_iCtr == 1)
            {
                m_oPathToDraw.MoveToPoint(m_oPointsToDraw[0].ToPointF());
                m_oPathToDraw.AddLineToPoint(m_oPointsToDraw[1].ToPointF());
            }
            else if (m_iCtr == 2)
            {
                m_oPathToDraw.MoveToPoint(m_oPointsToDraw[0].ToPointF());
                m_oPathToDraw.AddQuadCurveToPoint((nfloat)m_oPointsToDraw[1].X, (nfloat)m_oPointsToDraw[1].Y, (nfloat)m_oPointsToDraw[2].X, (nfloat)m_oPointsToDraw[2].Y);
            }
        }

        /// <summary>
        /// The Points setter is private. The other three properties let callers replace the buffer,
        /// the path or the counter, and AddPointDrag and DrawRemainingTouches then use whatever
        /// values are set.
        /// </summary>
        public List<List<BBPointF>> Points { get { return m_oPoints; } private set { m_oPoints = value; } }
        public BBPointF[] PointsToDraw { get { return m_oPointsToDraw; } set { m_oPointsToDraw = value; } }
        public CGPath PathToDraw { get { return m_oPathToDraw; } set { m_oPathToDraw = value; } }
        public int Ctr { get => m_iCtr; set => m_iCtr = value; }
    }
}
