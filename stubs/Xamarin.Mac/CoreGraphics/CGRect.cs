// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGRect.
using System;
using System.Drawing;

namespace CoreGraphics
{
	/// <summary>Origin and size; Top is the origin's Y and Bottom is Y + Height (Core Graphics' y-up terms).</summary>
	[Serializable]
	public struct CGRect : IEquatable<CGRect>
	{
		/// <summary>
		/// Keeps a rectangle as origin and size without normalizing, so a negative width or height
		/// stays as set. Only Standardize and the GetMin and GetMax methods flip it to a positive
		/// size first; Contains, IntersectsWith, Intersect and Union work on the raw Right and
		/// Bottom. Intersect gives Empty for rectangles that do not overlap, and rectangles that
		/// only touch count as not overlapping.
		/// </summary>
		public static readonly CGRect Empty;
		public static readonly CGRect Null = new CGRect(nfloat.PositiveInfinity, nfloat.PositiveInfinity, 0, 0);

		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { X = x; Y = y; Width = width; Height = height; }
		public CGRect(double x, double y, double width, double height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(float x, float y, float width, float height) : this((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect(CGPoint location, CGSize size) : this(location.X, location.Y, size.Width, size.Height) { }

		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public nfloat Width { get; set; }
		public nfloat Height { get; set; }

		public CGPoint Location
		{
			get { return new CGPoint(X, Y); }
			set { X = value.X; Y = value.Y; }
		}

		public CGSize Size
		{
			get { return new CGSize(Width, Height); }
			set { Width = value.Width; Height = value.Height; }
		}

		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;

		public bool IsEmpty => Width <= 0 || Height <= 0;
		public bool IsNull => nfloat.IsPositiveInfinity(X) && nfloat.IsPositiveInfinity(Y);

		public static CGRect FromLTRB(nfloat left, nfloat top, nfloat right, nfloat bottom) => new CGRect(left, top, right - left, bottom - top);

		/// <summary>The same rectangle with a non-negative width and height.</summary>
		public CGRect Standardize()
		{
			var r = this;
			if (r.Width < 0) { r.X += r.Width; r.Width = -r.Width; }
			if (r.Height < 0) { r.Y += r.Height; r.Height = -r.Height; }
			return r;
		}

		public nfloat GetMinX() => Standardize().X;
		public nfloat GetMinY() => Standardize().Y;
		public nfloat GetMaxX() => Standardize().Right;
		public nfloat GetMaxY() => Standardize().Bottom;
		public nfloat GetMidX() => X + Width / 2;
		public nfloat GetMidY() => Y + Height / 2;

		public CGPoint Center => new CGPoint(GetMidX(), GetMidY());

		public bool Contains(nfloat x, nfloat y) => x >= X && x < X + Width && y >= Y && y < Y + Height;
		public bool Contains(CGPoint point) => Contains(point.X, point.Y);
		public bool Contains(CGRect rect) => rect.X >= X && rect.Y >= Y && rect.Right <= Right && rect.Bottom <= Bottom;

		public bool IntersectsWith(CGRect rect) => rect.X < Right && X < rect.Right && rect.Y < Bottom && Y < rect.Bottom;

		public static CGRect Intersect(CGRect a, CGRect b)
		{
			if (!a.IntersectsWith(b))
				return Empty;
			return FromLTRB((nfloat)Math.Max(a.X, b.X), (nfloat)Math.Max(a.Y, b.Y), (nfloat)Math.Min(a.Right, b.Right), (nfloat)Math.Min(a.Bottom, b.Bottom));
		}

		public void Intersect(CGRect rect) => this = Intersect(this, rect);

		public static CGRect Union(CGRect a, CGRect b)
		{
			return FromLTRB((nfloat)Math.Min(a.X, b.X), (nfloat)Math.Min(a.Y, b.Y), (nfloat)Math.Max(a.Right, b.Right), (nfloat)Math.Max(a.Bottom, b.Bottom));
		}

		public CGRect UnionWith(CGRect rect) => Union(this, rect);

		public static CGRect Inflate(CGRect rect, nfloat x, nfloat y)
		{
			rect.Inflate(x, y);
			return rect;
		}

		public void Inflate(nfloat x, nfloat y)
		{
			X -= x;
			Y -= y;
			Width += 2 * x;
			Height += 2 * y;
		}

		public void Inflate(CGSize size) => Inflate(size.Width, size.Height);

		public CGRect Inset(nfloat dx, nfloat dy) => new CGRect(X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);

		public void Offset(nfloat x, nfloat y)
		{
			X += x;
			Y += y;
		}

		public void Offset(CGPoint pos) => Offset(pos.X, pos.Y);

		public CGRect Integral() => FromLTRB((nfloat)Math.Floor(X), (nfloat)Math.Floor(Y), (nfloat)Math.Ceiling(Right), (nfloat)Math.Ceiling(Bottom));

		public RectangleF ToRectangleF() => new RectangleF((float)X, (float)Y, (float)Width, (float)Height);

		public static implicit operator CGRect(RectangleF r) => new CGRect(r.X, r.Y, r.Width, r.Height);
		public static implicit operator CGRect(Rectangle r) => new CGRect(r.X, r.Y, r.Width, r.Height);
		public static explicit operator RectangleF(CGRect r) => r.ToRectangleF();

		public static bool operator ==(CGRect l, CGRect r) => l.X == r.X && l.Y == r.Y && l.Width == r.Width && l.Height == r.Height;
		public static bool operator !=(CGRect l, CGRect r) => !(l == r);

		public bool Equals(CGRect other) => this == other;
		public override bool Equals(object obj) => obj is CGRect r && this == r;
		public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
		public override string ToString() => "{" + Location + ", " + Size + "}";
	}
}
