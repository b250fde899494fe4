using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core.Models;

namespace ValviDor.Model.PDF.Core
{
    /// <summary>
    /// Measures with the measure of the shared PDF measurement context, read at each call, so a
    /// measure set later by the measurement manager is used from then on.
    /// </summary>
    public class PDFMeasurementUtility : IMeasurementUtility
    {
        private readonly PDFMeasurementContext m_oMeasurementContext;

        public PDFMeasurementUtility(PDFMeasurementContext pMeasurementContext)
        {
            m_oMeasurementContext = pMeasurementContext;
        }

        private Measure CurrentMeasure
        {
            get { return m_oMeasurementContext.CurrentMeasure; }
        }

        public float GetLength(BBPointF pPoint1, BBPointF pPoint2)
        {
            return GraphicUtil.LineLengthScaled(pPoint1, pPoint2, CurrentMeasure);
        }

        public float GetLength(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd)
        {
            // The curve is followed as a polyline of its flattened points.
            List<BBPointF> oPoints = GraphicUtil.FlattenCurve(pStart, pControl1, pControl2, pEnd, CurveToleranceQuality.Optimal, true);
            float fLength = 0;
            for (int i = 1; i < oPoints.Count; i++)
            {
                fLength += GraphicUtil.LineLengthScaled(oPoints[i - 1], oPoints[i], CurrentMeasure);
            }
            return fLength;
        }

        public float GetLength(PDFPolyPointList pPoints, bool pClosed)
        {
            if (pPoints == null || pPoints.Count < 2)
                return 0;
            return GraphicUtil.GetLengthScaled(pPoints, pClosed, CurrentMeasure);
        }

        public float GetRectanglePerimeter(BBPointF pCorner1, BBPointF pCorner2)
        {
            return 2 * (GraphicUtil.LineLengthScaled(pCorner1.X, pCorner1.Y, pCorner2.X, pCorner1.Y, CurrentMeasure)
                        + GraphicUtil.LineLengthScaled(pCorner1.X, pCorner1.Y, pCorner1.X, pCorner2.Y, CurrentMeasure));
        }

        public float GetArea(BBPointF pCorner1, BBPointF pCorner2)
        {
            return GraphicUtil.GetAreaScaled(pCorner1, pCorner2, CurrentMeasure);
        }

        public float GetArea(PDFPolyPointList pPoints)
        {
            // Fewer than three points enclose nothing.
            if (pPoints == null || pPoints.Count < 3)
                return 0;
            return GraphicUtil.GetAreaScaled(pPoints, CurrentMeasure);
        }

        public float GetAngle(BBPointF pStart, BBPointF pEnd)
        {
            if (GraphicUtil.ComparePoints(pStart, pEnd))
                return 0;
            return GraphicUtil.AngleCircle(new BBPointF(pStart.X + 1, pStart.Y), pStart, pEnd);
        }

        public float GetAngle(BBPointF pFrom, BBPointF pVertex, BBPointF pTo)
        {
            if (GraphicUtil.ComparePoints(pFrom, pVertex) || GraphicUtil.ComparePoints(pTo, pVertex))
                return 0;
            // The angle between the arms is the smaller way round, so it is never above 180.
            float fAngle = GraphicUtil.AngleCircle(pFrom, pVertex, pTo);
            return fAngle > 180 ? 360 - fAngle : fAngle;
        }
    }
}
