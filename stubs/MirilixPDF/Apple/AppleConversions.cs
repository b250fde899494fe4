// Stand-in for the PDF engine's Apple layer: conversions between the engine's geometry and colours and CoreGraphics'.
using CoreGraphics;
using Mirilix.Core.Graphics;

namespace Mirilix.Apple.PDF
{
	public static partial class AppleConversions
	{
		public static CGRect ToRect (this BBRectangleF r) => new CGRect (r.X, r.Y, r.Width, r.Height);
		public static CGRect ToRect (this BBRectangle r) => new CGRect (r.X, r.Y, r.Width, r.Height);
		public static CGPoint ToPointF (this BBPointF p) => new CGPoint (p.X, p.Y);
		public static CGPoint [] ToPointArray (this BBPointF [] pPoints) => System.Array.ConvertAll (pPoints ?? new BBPointF [0], p => new CGPoint (p.X, p.Y));
		public static CGSize ToSize (this BBSizeF s) => new CGSize (s.Width, s.Height);
		public static CGSize ToSystem (this BBSizeF s) => new CGSize (s.Width, s.Height);
		public static BBRectangleF ToBBRectF (this CGRect r) => new BBRectangleF ((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
		public static BBPointF ToBBPointF (this CGPoint p) => new BBPointF ((float)p.X, (float)p.Y);
		public static BBSizeF ToBBSizeF (this CGSize s) => new BBSizeF ((float)s.Width, (float)s.Height);
		public static BBSize ToBBSize (this CGSize s) => new BBSize ((int)s.Width, (int)s.Height);

		public static BBColor ToBB (this CGColor c)
		{
			if (c == null)
				return BBColor.Empty;
			var k = c.Components;
			// Grey has (white, alpha); RGB has (red, green, blue, alpha).
			if (k.Length == 2)
				return BBColor.FromArgb ((int)(k [1] * 255), (int)(k [0] * 255), (int)(k [0] * 255), (int)(k [0] * 255));
			return BBColor.FromArgb ((int)(k [3] * 255), (int)(k [0] * 255), (int)(k [1] * 255), (int)(k [2] * 255));
		}

		public static CGColor ToCGColor (this BBColor c) => new CGColor (c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f);

		public static BBMatrix ToBBMatrix (this CGAffineTransform t) => new BBMatrix ((float)t.xx, (float)t.yx, (float)t.xy, (float)t.yy, (float)t.x0, (float)t.y0);
	}
}
