using System;
using CoreGraphics;

namespace Mirilix.Apple.PDF
{
	/// <summary>
	/// Hit tests on Core Graphics paths.
	/// </summary>
	public static class AppleGraphicUtil
	{
		// At most this many sample points a side across the two paths' common bounds.
		private const int MAX_SAMPLES_PER_SIDE = 200;

		/// <summary>
		/// Pixel test: true when some point inside both filled paths is found, sampling the common
		/// part of their bounds one unit apart (further apart for large bounds). Paths whose bounds
		/// do not meet never intersect.
		/// </summary>
		public static bool PathsIntersect(CGPath pPath1, CGPath pPath2)
		{
			if (pPath1 == null || pPath2 == null || pPath1.IsEmpty || pPath2.IsEmpty)
				return false;

			CGRect oBounds1 = pPath1.BoundingBox;
			CGRect oBounds2 = pPath2.BoundingBox;
			if (!oBounds1.IntersectsWith(oBounds2))
				return false;
			CGRect oCommon = CGRect.Intersect(oBounds1, oBounds2);

			double dWidth = oCommon.Width, dHeight = oCommon.Height;
			double dStep = Math.Max(1.0, Math.Max(dWidth, dHeight) / MAX_SAMPLES_PER_SIDE);
			for (double y = oCommon.Y + dStep / 2; y < oCommon.Y + dHeight; y += dStep)
			{
				for (double x = oCommon.X + dStep / 2; x < oCommon.X + dWidth; x += dStep)
				{
					CGPoint oPoint = new CGPoint((nfloat)x, (nfloat)y);
					if (pPath1.ContainsPoint(oPoint, false) && pPath2.ContainsPoint(oPoint, false))
						return true;
				}
			}
			return false;
		}
	}
}
