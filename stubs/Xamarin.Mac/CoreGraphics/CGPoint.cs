// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGPoint.
using System;
using System.Drawing;

namespace CoreGraphics
{
	/// <summary>
	/// Holds an X and Y pair that a CGSize can offset, compares both coordinates for equality, and
	/// converts to and from System.Drawing points.
	/// </summary>
	[Serializable]
	public struct CGPoint : IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty;

		public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint(double x, double y) { X = (nfloat)x; Y = (nfloat)y; }
		public CGPoint(float x, float y) { X = x; Y = y; }
		public CGPoint(CGPoint point) { X = point.X; Y = point.Y; }

		public nfloat X { get; set; }
		public nfloat Y { get; set; }

		public bool IsEmpty => X == 0 && Y == 0;

		public static CGPoint Add(CGPoint pt, CGSize sz) => pt + sz;
		public static CGPoint Subtract(CGPoint pt, CGSize sz) => pt - sz;

		public static CGPoint operator +(CGPoint l, CGSize r) => new CGPoint(l.X + r.Width, l.Y + r.Height);
		public static CGPoint operator -(CGPoint l, CGSize r) => new CGPoint(l.X - r.Width, l.Y - r.Height);
		public static bool operator ==(CGPoint l, CGPoint r) => l.X == r.X && l.Y == r.Y;
		public static bool operator !=(CGPoint l, CGPoint r) => !(l == r);

		public PointF ToPointF() => new PointF((float)X, (float)Y);

		public static implicit operator CGPoint(PointF p) => new CGPoint(p.X, p.Y);
		public static implicit operator CGPoint(Point p) => new CGPoint(p.X, p.Y);
		public static explicit operator PointF(CGPoint p) => p.ToPointF();

		public bool Equals(CGPoint other) => this == other;
		public override bool Equals(object obj) => obj is CGPoint p && this == p;
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => "{" + X + ", " + Y + "}";
	}
}
