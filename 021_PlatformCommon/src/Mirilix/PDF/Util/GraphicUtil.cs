using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// Plane geometry on PDF points, rectangles and sizes. Points and sizes compare equal within
    /// BBMath.EPSILON.
    /// </summary>
    public static class GraphicUtil
    {
        /// <summary>
        /// Handle length, as a fraction of the radius, of the cubic Bezier that draws a quarter circle.
        /// </summary>
        public const float KAPPA = 0.5522848f;

        /// <summary>
        /// See-through fill of selected text and areas; the light one for large areas.
        /// </summary>
        public static readonly BBColor SELECT_COLOR = BBColor.FromArgb(64, BBColor.BB_BLUE10);
        public static readonly BBColor SELECT_COLOR_LIGHT = BBColor.FromArgb(32, BBColor.BB_BLUE10);

        /// <summary>
        /// Maps a point to another, e.g. through an annotation's matrix (PolyPointItem.ProcessPoints).
        /// </summary>
        public delegate BBPointF PointFHandler(BBPointF pPoint);

        public static bool ComparePoints(BBPointF pPoint1, BBPointF pPoint2)
        {
            return BBMath.Equals(pPoint1.X, pPoint2.X) && BBMath.Equals(pPoint1.Y, pPoint2.Y);
        }

        /// <summary>
        /// True when a rectangle spanned by the two corners would have no width or no height.
        /// </summary>
        public static bool CompareWidthOrHeight(BBPointF pPoint1, BBPointF pPoint2)
        {
            return BBMath.Equals(pPoint1.X, pPoint2.X) || BBMath.Equals(pPoint1.Y, pPoint2.Y);
        }

        public static bool CompareSize(BBSizeF pSize1, BBSizeF pSize2)
        {
            return BBMath.Equals(pSize1.Width, pSize2.Width) && BBMath.Equals(pSize1.Height, pSize2.Height);
        }

        /// <summary>
        /// The smallest rectangle that holds every point (empty when there are none).
        /// </summary>
        public static BBRectangleF FindBoundingBoxPoints(IEnumerable<BBPointF> pPoints)
        {
            bool bAny = false;
            float fLeft = 0, fTop = 0, fRight = 0, fBottom = 0;
            foreach (BBPointF oPoint in pPoints)
            {
                if (!bAny)
                {
                    fLeft = fRight = oPoint.X;
                    fTop = fBottom = oPoint.Y;
                    bAny = true;
                    continue;
                }
                fLeft = Math.Min(fLeft, oPoint.X);
                fRight = Math.Max(fRight, oPoint.X);
                fTop = Math.Min(fTop, oPoint.Y);
                fBottom = Math.Max(fBottom, oPoint.Y);
            }
            return bAny ? new BBRectangleF(fLeft, fTop, fRight - fLeft, fBottom - fTop) : BBRectangleF.Empty;
        }

        /// <summary>
        /// The same for a poly annotation's points.
        /// </summary>
        public static BBRectangleF FindBoundingBoxPoints(IEnumerable<PolyPointItem> pPoints)
        {
            List<BBPointF> oPoints = new List<BBPointF>();
            foreach (PolyPointItem oItem in pPoints)
            {
                oPoints.Add(oItem.Point);
            }
            return FindBoundingBoxPoints(oPoints);
        }

        /// <summary>
        /// The smallest rectangle that holds every rectangle (empty when there are none).
        /// </summary>
        public static BBRectangleF FindBoundingBoxRectangles(IEnumerable<BBRectangleF> pRectangles)
        {
            List<BBPointF> oCorners = new List<BBPointF>();
            foreach (BBRectangleF oRectangle in pRectangles)
            {
                oCorners.Add(new BBPointF(oRectangle.X, oRectangle.Y));
                oCorners.Add(new BBPointF(oRectangle.X + oRectangle.Width, oRectangle.Y + oRectangle.Height));
            }
            return FindBoundingBoxPoints(oCorners);
        }

        public static BBPointF FindCenter(BBRectangleF pRectangle)
        {
            return new BBPointF(pRectangle.X + pRectangle.Width / 2f, pRectangle.Y + pRectangle.Height / 2f);
        }

        public static BBPointF MidPoint(BBPointF pPoint1, BBPointF pPoint2)
        {
            return new BBPointF((pPoint1.X + pPoint2.X) / 2f, (pPoint1.Y + pPoint2.Y) / 2f);
        }

        public static float LineLength(BBPointF pPoint1, BBPointF pPoint2)
        {
            float fX = pPoint2.X - pPoint1.X;
            float fY = pPoint2.Y - pPoint1.Y;
            return (float)Math.Sqrt(fX * fX + fY * fY);
        }

        /// <summary>
        /// The rectangle's four corners, in the order BBRectangleF.RectangleFToPointFArray gives.
        /// </summary>
        public static BBPointF[] RectangleFToPointFArray(BBRectangleF pRectangle)
        {
            return pRectangle.RectangleFToPointFArray();
        }

        public static float LineLength(float pX1, float pY1, float pX2, float pY2)
        {
            return LineLength(new BBPointF(pX1, pY1), new BBPointF(pX2, pY2));
        }

        /// <summary>
        /// The point pIndent away from pPoint1 on the line through pPoint2, on the far side from
        /// pPoint2; a negative indent goes toward pPoint2 (-length/2 is the midpoint). A zero-length
        /// line gives pPoint1.
        /// </summary>
        public static BBPointF GetLineIndent(BBPointF pPoint1, BBPointF pPoint2, float pIndent)
        {
            float fLength = LineLength(pPoint1, pPoint2);
            if (BBMath.IsZero(fLength))
            {
                return pPoint1;
            }
            return new BBPointF(pPoint1.X + pIndent * (pPoint1.X - pPoint2.X) / fLength,
                                pPoint1.Y + pIndent * (pPoint1.Y - pPoint2.Y) / fLength);
        }

        /// <summary>
        /// The point pLength away from pPoint1 along the line's normal (the direction pPoint1 to
        /// pPoint2 turned a quarter counterclockwise). Swapping the ends and the sign of the length
        /// gives the same side.
        /// </summary>
        public static BBPointF GetNormalFromLine(BBPointF pPoint1, BBPointF pPoint2, float pLength)
        {
            return GetNormalFromLine(pPoint1, pPoint2, 0f, pLength);
        }

        /// <summary>
        /// As GetNormalFromLine, from the point that GetLineIndent(pPoint1, pPoint2, pIndent) gives.
        /// </summary>
        public static BBPointF GetNormalFromLine(BBPointF pPoint1, BBPointF pPoint2, float pIndent, float pLength)
        {
            BBPointF oBase = GetLineIndent(pPoint1, pPoint2, pIndent);
            float fLength = LineLength(pPoint1, pPoint2);
            if (BBMath.IsZero(fLength))
            {
                return oBase;
            }
            float fNormalX = -(pPoint2.Y - pPoint1.Y) / fLength;
            float fNormalY = (pPoint2.X - pPoint1.X) / fLength;
            return new BBPointF(oBase.X + pLength * fNormalX, oBase.Y + pLength * fNormalY);
        }

        /// <summary>
        /// The foot of the perpendicular from pPoint onto the line through pLine1 and pLine2.
        /// </summary>
        public static BBPointF GetNormalOnLine(BBPointF pLine1, BBPointF pLine2, BBPointF pPoint)
        {
            double dX = pLine2.X - pLine1.X;
            double dY = pLine2.Y - pLine1.Y;
            double dLength2 = dX * dX + dY * dY;
            if (dLength2 == 0)
            {
                return pLine1;
            }
            double dT = ((pPoint.X - pLine1.X) * dX + (pPoint.Y - pLine1.Y) * dY) / dLength2;
            return new BBPointF(pLine1.X + dT * dX, pLine1.Y + dT * dY);
        }

        /// <summary>
        /// How far pPoint lies from pLine1 measured along the direction pLine1 to pLine2 (negative
        /// behind pLine1).
        /// </summary>
        public static double GetNormalLength(BBPointF pLine1, BBPointF pLine2, BBPointF pPoint)
        {
            double dLength = LineLength(pLine1, pLine2);
            if (dLength == 0)
            {
                return 0;
            }
            return ((pPoint.X - pLine1.X) * (double)(pLine2.X - pLine1.X) + (pPoint.Y - pLine1.Y) * (double)(pLine2.Y - pLine1.Y)) / dLength;
        }

        /// <summary>
        /// The angle in degrees, 0 up to 360, turned counterclockwise around pCenter from pFrom to
        /// pTo. NaN when either point lies on the center.
        /// </summary>
        public static float AngleCircle(BBPointF pFrom, BBPointF pCenter, BBPointF pTo)
        {
            double dX1 = pFrom.X - pCenter.X, dY1 = pFrom.Y - pCenter.Y;
            double dX2 = pTo.X - pCenter.X, dY2 = pTo.Y - pCenter.Y;
            double dCos = (dX1 * dX2 + dY1 * dY2) / (Math.Sqrt(dX1 * dX1 + dY1 * dY1) * Math.Sqrt(dX2 * dX2 + dY2 * dY2));
            double dAngle = Math.Acos(Math.Clamp(dCos, -1.0, 1.0)) * 180.0 / Math.PI;
            if (dX1 * dY2 - dY1 * dX2 < 0)
            {
                dAngle = 360.0 - dAngle;
            }
            return (float)dAngle;
        }

        /// <summary>
        /// The direction of pPoint seen from pCenter, in radians from 0 up to 2 pi.
        /// </summary>
        public static float CircleATan(BBPointF pCenter, BBPointF pPoint)
        {
            double dAngle = Math.Atan2(pPoint.Y - pCenter.Y, pPoint.X - pCenter.X);
            if (dAngle < 0)
            {
                dAngle += 2 * Math.PI;
            }
            return (float)dAngle;
        }

        /// <summary>
        /// The center of the circle through three points; false when they lie on one line.
        /// </summary>
        public static bool ArcCenter(BBPointF pPoint1, BBPointF pPoint2, BBPointF pPoint3, out BBPointF pCenter)
        {
            double dAx = pPoint1.X, dAy = pPoint1.Y, dBx = pPoint2.X, dBy = pPoint2.Y, dCx = pPoint3.X, dCy = pPoint3.Y;
            double dD = 2 * (dAx * (dBy - dCy) + dBx * (dCy - dAy) + dCx * (dAy - dBy));
            if (Math.Abs(dD) < BBMath.EPSILON)
            {
                pCenter = BBPointF.Empty;
                return false;
            }
            double dA2 = dAx * dAx + dAy * dAy, dB2 = dBx * dBx + dBy * dBy, dC2 = dCx * dCx + dCy * dCy;
            pCenter = new BBPointF((dA2 * (dBy - dCy) + dB2 * (dCy - dAy) + dC2 * (dAy - dBy)) / dD,
                                   (dA2 * (dCx - dBx) + dB2 * (dAx - dCx) + dC2 * (dBx - dAx)) / dD);
            return true;
        }

        /// <summary>
        /// Whether the segments pPoint1-pPoint2 and pPoint3-pPoint4 meet, ends included, and where.
        /// Parallel segments never count as crossing. A crossing at an end gives that end exactly.
        /// </summary>
        public static bool LinesCross(BBPointF pPoint1, BBPointF pPoint2, BBPointF pPoint3, BBPointF pPoint4, ref BBPointF pCross)
        {
            double dX1 = pPoint2.X - pPoint1.X, dY1 = pPoint2.Y - pPoint1.Y;
            double dX2 = pPoint4.X - pPoint3.X, dY2 = pPoint4.Y - pPoint3.Y;
            double dDenominator = dX1 * dY2 - dY1 * dX2;
            if (Math.Abs(dDenominator) < 1e-12)
            {
                return false;
            }
            double dX3 = pPoint3.X - pPoint1.X, dY3 = pPoint3.Y - pPoint1.Y;
            double dT = (dX3 * dY2 - dY3 * dX2) / dDenominator;
            double dU = (dX3 * dY1 - dY3 * dX1) / dDenominator;
            const double dTolerance = 1e-6;
            if (dT < -dTolerance || dT > 1 + dTolerance || dU < -dTolerance || dU > 1 + dTolerance)
            {
                return false;
            }
            BBPointF oCross = new BBPointF(pPoint1.X + dT * dX1, pPoint1.Y + dT * dY1);
            foreach (BBPointF oEnd in new[] { pPoint1, pPoint2, pPoint3, pPoint4 })
            {
                if (ComparePoints(oCross, oEnd))
                {
                    oCross = oEnd;
                    break;
                }
            }
            pCross = oCross;
            return true;
        }

        /// <summary>
        /// Whether pPoint lies on the segment pStart-pEnd (within a thousandth of a unit).
        /// </summary>
        public static bool SegmentContainsPoint(BBPointF pStart, BBPointF pEnd, BBPointF pPoint)
        {
            double dX = pEnd.X - pStart.X, dY = pEnd.Y - pStart.Y;
            double dLength2 = dX * dX + dY * dY;
            double dT = dLength2 == 0 ? 0 : ((pPoint.X - pStart.X) * dX + (pPoint.Y - pStart.Y) * dY) / dLength2;
            if (dT < 0 || dT > 1)
            {
                return ComparePoints(pPoint, pStart) || ComparePoints(pPoint, pEnd);
            }
            double dDistX = pStart.X + dT * dX - pPoint.X, dDistY = pStart.Y + dT * dY - pPoint.Y;
            return Math.Sqrt(dDistX * dDistX + dDistY * dDistY) <= 0.001;
        }

        /// <summary>
        /// Whether all points lie on one line (true for fewer than three distinct points).
        /// </summary>
        public static bool IsCollinear(BBPointF[] pPoints)
        {
            int nFirst = 0, nSecond = -1;
            for (int i = 1; i < pPoints.Length; i++)
            {
                if (!ComparePoints(pPoints[i], pPoints[nFirst]))
                {
                    nSecond = i;
                    break;
                }
            }
            if (nSecond < 0)
            {
                return true;
            }
            double dX = pPoints[nSecond].X - pPoints[nFirst].X, dY = pPoints[nSecond].Y - pPoints[nFirst].Y;
            double dLength = Math.Sqrt(dX * dX + dY * dY);
            foreach (BBPointF oPoint in pPoints)
            {
                double dCross = (oPoint.X - pPoints[nFirst].X) * dY - (oPoint.Y - pPoints[nFirst].Y) * dX;
                if (Math.Abs(dCross) / dLength > 0.001)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether pPoint lies inside the closed polygon pPolygon (even-odd rule).
        /// </summary>
        public static bool Contains(List<BBPointF> pPolygon, BBPointF pPoint)
        {
            bool bInside = false;
            for (int i = 0, j = pPolygon.Count - 1; i < pPolygon.Count; j = i++)
            {
                BBPointF oA = pPolygon[i], oB = pPolygon[j];
                if ((oA.Y > pPoint.Y) != (oB.Y > pPoint.Y) &&
                    pPoint.X < (oB.X - oA.X) * (pPoint.Y - oA.Y) / (double)(oB.Y - oA.Y) + oA.X)
                {
                    bInside = !bInside;
                }
            }
            return bInside;
        }

        /// <summary>
        /// Whether pPoint lies inside the closed outline pPoints, curves followed.
        /// </summary>
        public static bool Contains(IList<PolyPointItem> pPoints, BBPointF pPoint)
        {
            return Contains(FlattenCurve(pPoints), pPoint);
        }

        /// <summary>
        /// Whether the closed outline pOuter holds every vertex of pInner moved by pOffsetX, pOffsetY.
        /// </summary>
        public static bool Contains(IList<PolyPointItem> pInner, IList<PolyPointItem> pOuter, float pOffsetX, float pOffsetY)
        {
            if (pInner.Count == 0)
            {
                return false;
            }
            List<BBPointF> oOuter = FlattenCurve(pOuter);
            foreach (PolyPointItem oItem in pInner)
            {
                if (!Contains(oOuter, new BBPointF(oItem.Point.X + pOffsetX, oItem.Point.Y + pOffsetY)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether the vertices run clockwise with Y pointing up (a negative shoelace area).
        /// </summary>
        public static bool IsPolygonClockWise(IList<PolyPointItem> pPoints)
        {
            double dSum = 0;
            for (int i = 0; i < pPoints.Count; i++)
            {
                BBPointF oA = pPoints[i].Point, oB = pPoints[(i + 1) % pPoints.Count].Point;
                dSum += (double)oA.X * oB.Y - (double)oB.X * oA.Y;
            }
            return dSum < 0;
        }

        /// <summary>
        /// A closed outline as a ring of points: each edge that has a handle at either end is
        /// flattened, the closing edge included; the first point is not repeated at the end.
        /// </summary>
        public static List<BBPointF> FlattenCurve(IList<PolyPointItem> pPoints)
        {
            return FlattenCurve(pPoints, CurveToleranceQuality.Optimal);
        }

        public static List<BBPointF> FlattenCurve(IList<PolyPointItem> pPoints, CurveToleranceQuality pQuality)
        {
            List<BBPointF> oPoints = FlattenCurve(pPoints, pQuality, true);
            if (oPoints.Count > 1)
            {
                oPoints.RemoveAt(oPoints.Count - 1);
            }
            return oPoints;
        }

        /// <summary>
        /// The path as a polyline; when pClose, the closing edge follows and ends on the first point.
        /// </summary>
        public static List<BBPointF> FlattenCurve(IList<PolyPointItem> pPoints, CurveToleranceQuality pQuality, bool pClose)
        {
            List<BBPointF> oPoints = new List<BBPointF>();
            if (pPoints.Count == 0)
            {
                return oPoints;
            }
            oPoints.Add(pPoints[0].Point);
            int nEdges = pClose ? pPoints.Count : pPoints.Count - 1;
            for (int i = 0; i < nEdges; i++)
            {
                PolyPointItem oA = pPoints[i];
                PolyPointItem oB = pPoints[(i + 1) % pPoints.Count];
                if (oA.HasControlPointNext || oB.HasControlPointPrev)
                {
                    BBPointF oControl1 = oA.HasControlPointNext ? oA.ControlPointNext : oA.Point;
                    BBPointF oControl2 = oB.HasControlPointPrev ? oB.ControlPointPrev : oB.Point;
                    oPoints.AddRange(FlattenCurve(oA.Point, oControl1, oControl2, oB.Point, pQuality, false));
                }
                else
                {
                    oPoints.Add(oB.Point);
                }
            }
            return oPoints;
        }

        /// <summary>
        /// One cubic Bezier as a polyline, with enough segments that it strays from the curve by no
        /// more than the quality's tolerance (a tenth of a unit for Optimal, one unit for
        /// BestPerformance). The start point leads the list only when pIncludeStart.
        /// </summary>
        public static List<BBPointF> FlattenCurve(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd, CurveToleranceQuality pQuality, bool pIncludeStart)
        {
            double dTolerance = pQuality == CurveToleranceQuality.Optimal ? 0.1 : 1.0;
            double dBend = Math.Max(LineLength(0, 0, pStart.X - 2 * pControl1.X + pControl2.X, pStart.Y - 2 * pControl1.Y + pControl2.Y),
                                    LineLength(0, 0, pControl1.X - 2 * pControl2.X + pEnd.X, pControl1.Y - 2 * pControl2.Y + pEnd.Y));
            int nSegments = Math.Clamp((int)Math.Ceiling(Math.Sqrt(0.75 * dBend / dTolerance)), 1, 256);
            List<BBPointF> oPoints = new List<BBPointF>();
            if (pIncludeStart)
            {
                oPoints.Add(pStart);
            }
            for (int i = 1; i <= nSegments; i++)
            {
                oPoints.Add(i == nSegments ? pEnd : BezierPoint(pStart, pControl1, pControl2, pEnd, (double)i / nSegments));
            }
            return oPoints;
        }

        /// <summary>
        /// Finds the parameter (0 at pStart, 1 at pEnd) of the curve's point nearest pPoint. True when
        /// that point lies within pSensitivity screen units, pScale being screen units per unit of
        /// the points.
        /// </summary>
        public static bool TryFindNearestPointOnBezier(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd, BBPointF pPoint, float pSensitivity, float pScale, out float pParam)
        {
            const int nSteps = 100;
            double dBestT = 0, dBest = double.MaxValue;
            for (int i = 0; i <= nSteps; i++)
            {
                double dT = (double)i / nSteps;
                double dDistance = LineLength(BezierPoint(pStart, pControl1, pControl2, pEnd, dT), pPoint);
                if (dDistance < dBest)
                {
                    dBest = dDistance;
                    dBestT = dT;
                }
            }
            // Narrows the step around the best sample.
            for (double dStep = 1.0 / nSteps; dStep > 1e-6; dStep /= 2)
            {
                foreach (double dT in new[] { dBestT - dStep, dBestT + dStep })
                {
                    if (dT < 0 || dT > 1)
                    {
                        continue;
                    }
                    double dDistance = LineLength(BezierPoint(pStart, pControl1, pControl2, pEnd, dT), pPoint);
                    if (dDistance < dBest)
                    {
                        dBest = dDistance;
                        dBestT = dT;
                    }
                }
            }
            pParam = (float)dBestT;
            return dBest * pScale <= pSensitivity;
        }

        /// <summary>
        /// Splits a cubic Bezier at pParam into two (de Casteljau): pFirst runs from pStart to the
        /// split point, pSecond from the split point to pEnd; each holds start, two handles, end.
        /// </summary>
        public static void SplitBezier(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd, float pParam, out BBPointF[] pFirst, out BBPointF[] pSecond)
        {
            BBPointF oAB = Lerp(pStart, pControl1, pParam);
            BBPointF oBC = Lerp(pControl1, pControl2, pParam);
            BBPointF oCD = Lerp(pControl2, pEnd, pParam);
            BBPointF oABC = Lerp(oAB, oBC, pParam);
            BBPointF oBCD = Lerp(oBC, oCD, pParam);
            BBPointF oSplit = Lerp(oABC, oBCD, pParam);
            pFirst = new[] { pStart, oAB, oABC, oSplit };
            pSecond = new[] { oSplit, oBCD, oCD, pEnd };
        }

        /// <summary>
        /// Handles that turn the corner at pIndex into a smooth point: both lie pIndent from the point
        /// on the line parallel to the one joining its neighbours, pPrev toward the previous one and
        /// pNext toward the next. An end of an open path uses the line to its one neighbour.
        /// </summary>
        public static void GetTangentLineFromCorner(IList<PolyPointItem> pPoints, int pIndex, bool pClosed, float pIndent, ref BBPointF pPrev, ref BBPointF pNext)
        {
            int nCount = pPoints.Count;
            BBPointF oPoint = pPoints[pIndex].Point;
            BBPointF oPrev = pIndex > 0 ? pPoints[pIndex - 1].Point : (pClosed ? pPoints[nCount - 1].Point : oPoint);
            BBPointF oNext = pIndex < nCount - 1 ? pPoints[pIndex + 1].Point : (pClosed ? pPoints[0].Point : oPoint);
            float fLength = LineLength(oPrev, oNext);
            if (BBMath.IsZero(fLength))
            {
                pPrev = oPoint;
                pNext = oPoint;
                return;
            }
            float fX = pIndent * (oNext.X - oPrev.X) / fLength;
            float fY = pIndent * (oNext.Y - oPrev.Y) / fLength;
            pPrev = new BBPointF(oPoint.X - fX, oPoint.Y - fY);
            pNext = new BBPointF(oPoint.X + fX, oPoint.Y + fY);
        }

        /// <summary>
        /// The square around the circle through the rectangle's corners (same center).
        /// </summary>
        public static BBRectangleF GetBoundingCircle(BBRectangleF pRectangle)
        {
            BBPointF oCenter = FindCenter(pRectangle);
            float fRadius = LineLength(oCenter.X, oCenter.Y, pRectangle.X, pRectangle.Y);
            return new BBRectangleF(oCenter.X - fRadius, oCenter.Y - fRadius, fRadius * 2f, fRadius * 2f);
        }

        /// <summary>
        /// The triangle around the rectangle: its base runs along the rectangle's bottom, twice as
        /// wide, and its apex stands the rectangle's height above the top. pYUp: Y grows upward (PDF
        /// space), so the bottom is the rectangle's Y; otherwise (screen space) the bottom is Y + height.
        /// </summary>
        public static BBPointF[] GetBoundingTriangle(BBRectangleF pRectangle, bool pYUp)
        {
            float fCenterX = pRectangle.X + pRectangle.Width / 2f;
            float fBottom = pYUp ? pRectangle.Y : pRectangle.Y + pRectangle.Height;
            float fApex = pYUp ? pRectangle.Y + 2f * pRectangle.Height : pRectangle.Y - pRectangle.Height;
            return new[]
            {
                new BBPointF(pRectangle.X - pRectangle.Width / 2f, fBottom),
                new BBPointF(fCenterX, fApex),
                new BBPointF(pRectangle.X + pRectangle.Width * 1.5f, fBottom)
            };
        }

        /// <summary>
        /// A copy of the matrix with every element nearer zero than BBMath.EPSILON set to zero.
        /// </summary>
        public static BBMatrix MatrixZeroTrunc(BBMatrix pMatrix)
        {
            float[] fElements = pMatrix.Elements;
            for (int i = 0; i < fElements.Length; i++)
            {
                if (BBMath.IsZero(fElements[i]))
                {
                    fElements[i] = 0f;
                }
            }
            return new BBMatrix(fElements[0], fElements[1], fElements[2], fElements[3], fElements[4], fElements[5]);
        }

        /// <summary>
        /// The length in the measure's units (the plain length when there is no measure).
        /// </summary>
        public static float LineLengthScaled(BBPointF pPoint1, BBPointF pPoint2, Measure pMeasure)
        {
            return Scale(LineLength(pPoint1, pPoint2), pMeasure);
        }

        public static float LineLengthScaled(float pX1, float pY1, float pX2, float pY2, Measure pMeasure)
        {
            return Scale(LineLength(pX1, pY1, pX2, pY2), pMeasure);
        }

        /// <summary>
        /// The length of the path, curves followed and closed when pClosed, in the measure's units.
        /// </summary>
        public static float GetLengthScaled(IList<PolyPointItem> pPoints, bool pClosed, Measure pMeasure)
        {
            List<BBPointF> oPoints = FlattenCurve(pPoints, CurveToleranceQuality.Optimal, pClosed);
            double dLength = 0;
            for (int i = 1; i < oPoints.Count; i++)
            {
                dLength += LineLength(oPoints[i - 1], oPoints[i]);
            }
            return Scale(dLength, pMeasure);
        }

        /// <summary>
        /// The area of the rectangle spanned by two corners, in the measure's square units.
        /// </summary>
        public static float GetAreaScaled(BBPointF pPoint1, BBPointF pPoint2, Measure pMeasure)
        {
            double dArea = Math.Abs((double)(pPoint2.X - pPoint1.X) * (pPoint2.Y - pPoint1.Y));
            return (float)(pMeasure != null ? pMeasure.ScaleArea(dArea) : dArea);
        }

        /// <summary>
        /// The area inside the closed outline, curves followed, in the measure's square units.
        /// </summary>
        public static float GetAreaScaled(IList<PolyPointItem> pPoints, Measure pMeasure)
        {
            List<BBPointF> oPoints = FlattenCurve(pPoints);
            double dSum = 0;
            for (int i = 0; i < oPoints.Count; i++)
            {
                BBPointF oA = oPoints[i], oB = oPoints[(i + 1) % oPoints.Count];
                dSum += (double)oA.X * oB.Y - (double)oB.X * oA.Y;
            }
            double dArea = Math.Abs(dSum) / 2;
            return (float)(pMeasure != null ? pMeasure.ScaleArea(dArea) : dArea);
        }

        private static float Scale(double pLength, Measure pMeasure)
        {
            return (float)(pMeasure != null ? pMeasure.ScaleDistance(pLength) : pLength);
        }

        private static BBPointF Lerp(BBPointF pPoint1, BBPointF pPoint2, float pParam)
        {
            return new BBPointF(pPoint1.X + (pPoint2.X - pPoint1.X) * pParam, pPoint1.Y + (pPoint2.Y - pPoint1.Y) * pParam);
        }

        private static BBPointF BezierPoint(BBPointF pStart, BBPointF pControl1, BBPointF pControl2, BBPointF pEnd, double pParam)
        {
            double dU = 1 - pParam;
            double dA = dU * dU * dU, dB = 3 * dU * dU * pParam, dC = 3 * dU * pParam * pParam, dD = pParam * pParam * pParam;
            return new BBPointF(dA * pStart.X + dB * pControl1.X + dC * pControl2.X + dD * pEnd.X,
                                dA * pStart.Y + dB * pControl1.Y + dC * pControl2.Y + dD * pEnd.Y);
        }
    }
}
