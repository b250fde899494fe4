using System;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// Builds an elliptical arc as cubic Bezier pieces of at most a quarter turn each. Angles are in
    /// degrees, counterclockwise from the positive X axis, as GraphicUtil.AngleCircle gives them; the
    /// arc runs counterclockwise from the first angle to the second, e.g. 0 to 90 is the upper right
    /// quarter and 270 to 90 the right half.
    /// </summary>
    public class ArcBuilder
    {
        private readonly BBPointF m_oCenter;
        private readonly float m_rRadiusX;
        private readonly float m_rRadiusY;
        private readonly double m_dStart;
        private readonly double m_dSweep;

        public ArcBuilder(BBPointF pCenter, float pRadiusX, float pRadiusY, float pAngle1, float pAngle2)
        {
            m_oCenter = pCenter;
            m_rRadiusX = pRadiusX;
            m_rRadiusY = pRadiusY;
            m_dStart = pAngle1 * Math.PI / 180.0;

            // An end angle at or before the start goes on round the circle, but never more than once.
            double dSweep = pAngle2 - pAngle1;
            while (dSweep < 0)
            {
                dSweep += 360.0;
            }
            m_dSweep = Math.Min(dSweep, 360.0) * Math.PI / 180.0;
        }

        /// <summary>
        /// The arc's first point.
        /// </summary>
        public BBPointF Start
        {
            get { return PointAt(m_dStart); }
        }

        /// <summary>
        /// The arc's last point.
        /// </summary>
        public BBPointF End
        {
            get { return PointAt(m_dStart + m_dSweep); }
        }

        /// <summary>
        /// Calls pMoveTo once with the start, then pCurveTo with the two control points and the end of
        /// each Bezier piece in order.
        /// </summary>
        public void BuildPath(Action<BBPointF> pMoveTo, Action<BBPointF, BBPointF, BBPointF> pCurveTo)
        {
            pMoveTo(Start);

            int iPieces = (int)Math.Ceiling(m_dSweep / (Math.PI / 2) - 1e-9);
            if (iPieces <= 0)
            {
                return;
            }

            double dStep = m_dSweep / iPieces;
            double dHandle = 4.0 / 3.0 * Math.Tan(dStep / 4);
            for (int i = 0; i < iPieces; i++)
            {
                double dFrom = m_dStart + i * dStep;
                double dTo = dFrom + dStep;
                BBPointF oFrom = PointAt(dFrom);
                BBPointF oTo = PointAt(dTo);
                BBPointF oControl1 = new BBPointF(
                    (float)(oFrom.X - dHandle * m_rRadiusX * Math.Sin(dFrom)),
                    (float)(oFrom.Y + dHandle * m_rRadiusY * Math.Cos(dFrom)));
                BBPointF oControl2 = new BBPointF(
                    (float)(oTo.X + dHandle * m_rRadiusX * Math.Sin(dTo)),
                    (float)(oTo.Y - dHandle * m_rRadiusY * Math.Cos(dTo)));
                pCurveTo(oControl1, oControl2, oTo);
            }
        }

        private BBPointF PointAt(double pAngle)
        {
            return new BBPointF(
                (float)(m_oCenter.X + m_rRadiusX * Math.Cos(pAngle)),
                (float)(m_oCenter.Y + m_rRadiusY * Math.Sin(pAngle)));
        }
    }
}
