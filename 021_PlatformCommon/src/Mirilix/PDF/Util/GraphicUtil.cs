using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// Plane geometry on PDF points, rectangles and sizes. Points and sizes compare equal within
    /// BBMath.EPSILON.
    /// </summary>
    public static class GraphicUtil
    {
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
    }
}
