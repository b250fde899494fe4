// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGAffineTransform.
using System;

namespace CoreGraphics
{
	/// <summary>The affine map (x, y) → (xx·x + xy·y + x0, yx·x + yy·y + y0).</summary>
	public struct CGAffineTransform : IEquatable<CGAffineTransform>
	{
		public nfloat xx, yx, xy, yy, x0, y0;

		public CGAffineTransform(nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			this.xx = xx; this.yx = yx; this.xy = xy; this.yy = yy; this.x0 = x0; this.y0 = y0;
		}

		public static CGAffineTransform MakeIdentity() => new CGAffineTransform(1, 0, 0, 1, 0, 0);
		public static CGAffineTransform MakeTranslation(nfloat tx, nfloat ty) => new CGAffineTransform(1, 0, 0, 1, tx, ty);
		public static CGAffineTransform MakeScale(nfloat sx, nfloat sy) => new CGAffineTransform(sx, 0, 0, sy, 0, 0);

		public static CGAffineTransform MakeRotation(nfloat angle)
		{
			var c = (nfloat)Math.Cos(angle);
			var s = (nfloat)Math.Sin(angle);
			return new CGAffineTransform(c, s, -s, c, 0, 0);
		}

		public bool IsIdentity => this == MakeIdentity();

		/// <summary>Applies a, then b.</summary>
		public static CGAffineTransform Multiply(CGAffineTransform a, CGAffineTransform b)
		{
			return new CGAffineTransform(
				a.xx * b.xx + a.yx * b.xy, a.xx * b.yx + a.yx * b.yy,
				a.xy * b.xx + a.yy * b.xy, a.xy * b.yx + a.yy * b.yy,
				a.x0 * b.xx + a.y0 * b.xy + b.x0, a.x0 * b.yx + a.y0 * b.yy + b.y0);
		}

		public void Multiply(CGAffineTransform b) => this = Multiply(this, b);

		public static CGAffineTransform operator *(CGAffineTransform a, CGAffineTransform b) => Multiply(a, b);

		public void Translate(nfloat tx, nfloat ty) => this = Multiply(MakeTranslation(tx, ty), this);
		public void Scale(nfloat sx, nfloat sy) => this = Multiply(MakeScale(sx, sy), this);
		public void Rotate(nfloat angle) => this = Multiply(MakeRotation(angle), this);

		public static CGAffineTransform CGAffineTransformInvert(CGAffineTransform t) => t.Invert();

		public CGAffineTransform Invert()
		{
			nfloat det = xx * yy - yx * xy;
			if (det == 0)
				return this;
			return new CGAffineTransform(yy / det, -yx / det, -xy / det, xx / det,
				(xy * y0 - yy * x0) / det, (yx * x0 - xx * y0) / det);
		}

		public CGPoint TransformPoint(CGPoint p) => new CGPoint(xx * p.X + xy * p.Y + x0, yx * p.X + yy * p.Y + y0);

		public CGSize TransformSize(CGSize s) => new CGSize(xx * s.Width + xy * s.Height, yx * s.Width + yy * s.Height);

		public CGRect TransformRect(CGRect r)
		{
			var a = TransformPoint(new CGPoint(r.Left, r.Top));
			var b = TransformPoint(new CGPoint(r.Right, r.Top));
			var c = TransformPoint(new CGPoint(r.Left, r.Bottom));
			var d = TransformPoint(new CGPoint(r.Right, r.Bottom));
			return CGRect.FromLTRB(
				(nfloat)Math.Min(Math.Min(a.X, b.X), Math.Min(c.X, d.X)), (nfloat)Math.Min(Math.Min(a.Y, b.Y), Math.Min(c.Y, d.Y)),
				(nfloat)Math.Max(Math.Max(a.X, b.X), Math.Max(c.X, d.X)), (nfloat)Math.Max(Math.Max(a.Y, b.Y), Math.Max(c.Y, d.Y)));
		}

		public static bool operator ==(CGAffineTransform a, CGAffineTransform b) => a.xx == b.xx && a.yx == b.yx && a.xy == b.xy && a.yy == b.yy && a.x0 == b.x0 && a.y0 == b.y0;
		public static bool operator !=(CGAffineTransform a, CGAffineTransform b) => !(a == b);
		public bool Equals(CGAffineTransform other) => this == other;
		public override bool Equals(object obj) => obj is CGAffineTransform t && this == t;
		public override int GetHashCode() => HashCode.Combine(xx, yx, xy, yy, x0, y0);
		public override string ToString() => $"[{xx}, {yx}, {xy}, {yy}, {x0}, {y0}]";
	}
}
