using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Util.Clipping
{
    /// <summary>
    /// A closed polygon of PDF points: point-in-polygon tests and clipping against a convex polygon
    /// such as a page's crop box.
    /// </summary>
    public class Polygon
    {
        private readonly List<BBPointF> m_oPoints;

        public Polygon(IEnumerable<BBPointF> pPoints)
        {
            m_oPoints = new List<BBPointF>(pPoints ?? new BBPointF[0]);
        }

        public static Polygon FromRectangle(BBRectangleF pRect)
        {
            return new Polygon(new[]
            {
                new BBPointF(pRect.Left, pRect.Top),
                new BBPointF(pRect.Right, pRect.Top),
                new BBPointF(pRect.Right, pRect.Bottom),
                new BBPointF(pRect.Left, pRect.Bottom)
            });
        }

        /// <summary>
        /// True when fewer than three corners are left, so the polygon encloses no area.
        /// </summary>
        public bool IsEmpty()
        {
            return m_oPoints.Count < 3;
        }

        public List<BBPointF> ToPointFs()
        {
            return new List<BBPointF>(m_oPoints);
        }

        /// <summary>
        /// Even-odd test: true when a ray from the vertex crosses the outline an odd number of times,
        /// e.g. (5,5) is inside the square from (0,0) to (10,10) and (15,5) is not.
        /// </summary>
        public bool CheckInside(Vertex pVertex)
        {
            BBPointF oPoint = pVertex.Point;
            bool bInside = false;
            for (int i = 0, j = m_oPoints.Count - 1; i < m_oPoints.Count; j = i++)
            {
                BBPointF a = m_oPoints[i], b = m_oPoints[j];
                if ((a.Y > oPoint.Y) != (b.Y > oPoint.Y) &&
                    oPoint.X < (b.X - a.X) * (oPoint.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    bInside = !bInside;
                }
            }
            return bInside;
        }

        /// <summary>
        /// Clips pSubject by pClip, which must be convex (Sutherland-Hodgman). Gives an empty polygon
        /// when they do not overlap.
        /// </summary>
        public static Polygon Clip(Polygon pSubject, Polygon pClip, PolygonClipModeEnu pMode)
        {
            if (pSubject == null || pClip == null)
            {
                return null;
            }

            List<BBPointF> oOutput = new List<BBPointF>(pSubject.m_oPoints);
            List<BBPointF> oClip = pClip.m_oPoints;
            // Inside lies to the left of each clip edge for a counterclockwise clip polygon.
            double dOrientation = Math.Sign(SignedArea(oClip));
            for (int i = 0; i < oClip.Count && oOutput.Count > 0; i++)
            {
                BBPointF oEdgeFrom = oClip[i];
                BBPointF oEdgeTo = oClip[(i + 1) % oClip.Count];
                List<BBPointF> oInput = oOutput;
                oOutput = new List<BBPointF>();
                for (int j = 0; j < oInput.Count; j++)
                {
                    BBPointF oCurrent = oInput[j];
                    BBPointF oPrevious = oInput[(j + oInput.Count - 1) % oInput.Count];
                    double dCurrent = dOrientation * Side(oEdgeFrom, oEdgeTo, oCurrent);
                    double dPrevious = dOrientation * Side(oEdgeFrom, oEdgeTo, oPrevious);
                    if (dCurrent >= 0)
                    {
                        if (dPrevious < 0)
                        {
                            oOutput.Add(Intersect(oPrevious, oCurrent, dPrevious, dCurrent));
                        }
                        oOutput.Add(oCurrent);
                    }
                    else if (dPrevious >= 0)
                    {
                        oOutput.Add(Intersect(oPrevious, oCurrent, dPrevious, dCurrent));
                    }
                }
            }
            return new Polygon(oOutput);
        }

        private static double Side(BBPointF pFrom, BBPointF pTo, BBPointF pPoint)
        {
            return (double)(pTo.X - pFrom.X) * (pPoint.Y - pFrom.Y) - (double)(pTo.Y - pFrom.Y) * (pPoint.X - pFrom.X);
        }

        private static BBPointF Intersect(BBPointF pFrom, BBPointF pTo, double pSideFrom, double pSideTo)
        {
            double t = pSideFrom / (pSideFrom - pSideTo);
            return new BBPointF((float)(pFrom.X + t * (pTo.X - pFrom.X)), (float)(pFrom.Y + t * (pTo.Y - pFrom.Y)));
        }

        private static double SignedArea(List<BBPointF> pPoints)
        {
            double dArea = 0;
            for (int i = 0; i < pPoints.Count; i++)
            {
                BBPointF a = pPoints[i], b = pPoints[(i + 1) % pPoints.Count];
                dArea += (double)a.X * b.Y - (double)b.X * a.Y;
            }
            return dArea / 2;
        }
    }
}
