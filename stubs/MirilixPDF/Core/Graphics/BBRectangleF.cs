// Stand-in for the PDF engine: BBRectangleF, a rectangle in floating coordinates (Top = Y, Bottom = Y + Height).
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBRectangleF : IEquatable<BBRectangleF>
	{
		public static readonly BBRectangleF Empty = new BBRectangleF ();
		/// <summary>A rectangle without bounds.</summary>
		public static readonly BBRectangleF Infinant = new BBRectangleF (float.MinValue / 2, float.MinValue / 2, float.MaxValue, float.MaxValue);

		public float X { get; set; }
		public float Y { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }

		public BBRectangleF (float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
		public BBRectangleF (double x, double y, double width, double height) : this ((float)x, (float)y, (float)width, (float)height) { }
		public BBRectangleF (BBPointF location, BBSizeF size) : this (location.X, location.Y, size.Width, size.Height) { }

		public static BBRectangleF FromXYWH (float x, float y, float width, float height) => new BBRectangleF (x, y, width, height);
		public static BBRectangleF FromLTRB (float left, float top, float right, float bottom) => new BBRectangleF (left, top, right - left, bottom - top);

		public float Left => X;
		public float Top => Y;
		public float Right => X + Width;
		public float Bottom => Y + Height;

		public BBPointF Location { get => new BBPointF (X, Y); set { X = value.X; Y = value.Y; } }
		public BBSizeF Size { get => new BBSizeF (Width, Height); set { Width = value.Width; Height = value.Height; } }

		public BBPointF TopLeft => new BBPointF (Left, Top);
		public BBPointF TopRight => new BBPointF (Right, Top);
		public BBPointF BottomLeft => new BBPointF (Left, Bottom);
		public BBPointF BottomRight => new BBPointF (Right, Bottom);
		public BBPointF CenterPoint => new BBPointF (X + Width / 2f, Y + Height / 2f);

		public bool IsEmpty => Width <= 0f || Height <= 0f;

		public bool Contains (float x, float y) => x >= X && x < Right && y >= Y && y < Bottom;
		public bool Contains (BBPointF p) => Contains (p.X, p.Y);
		public bool Contains (BBRectangleF r) => r.X >= X && r.Right <= Right && r.Y >= Y && r.Bottom <= Bottom;

		public bool IntersectsWith (BBRectangleF r) => r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom;

		public void Intersect (BBRectangleF r) { this = Intersect (this, r); }
		public static BBRectangleF Intersect (BBRectangleF a, BBRectangleF b)
		{
			var l = Math.Max (a.X, b.X); var r = Math.Min (a.Right, b.Right);
			var t = Math.Max (a.Y, b.Y); var bt = Math.Min (a.Bottom, b.Bottom);
			return (r >= l && bt >= t) ? FromLTRB (l, t, r, bt) : Empty;
		}

		public static BBRectangleF Union (BBRectangleF a, BBRectangleF b)
		{
			return FromLTRB (Math.Min (a.X, b.X), Math.Min (a.Y, b.Y), Math.Max (a.Right, b.Right), Math.Max (a.Bottom, b.Bottom));
		}

		public void Inflate (float dx, float dy) { X -= dx; Y -= dy; Width += 2 * dx; Height += 2 * dy; }
		public void Inflate (BBSizeF s) => Inflate (s.Width, s.Height);
		public static BBRectangleF Inflate (BBRectangleF r, float dx, float dy) { r.Inflate (dx, dy); return r; }

		public void Offset (float dx, float dy) { X += dx; Y += dy; }
		public void Offset (BBPointF p) => Offset (p.X, p.Y);

		public BBRectangleF Clone () => this;

		public bool Equals (BBRectangleF o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
		public override bool Equals (object obj) => obj is BBRectangleF r && Equals (r);
		public override int GetHashCode () => HashCode.Combine (X, Y, Width, Height);
		public override string ToString () => $"{{X={X}, Y={Y}, Width={Width}, Height={Height}}}";

		public static bool operator == (BBRectangleF a, BBRectangleF b) => a.Equals (b);
		public static bool operator != (BBRectangleF a, BBRectangleF b) => !a.Equals (b);
		public static implicit operator BBRectangleF (BBRectangle r) => new BBRectangleF (r.X, r.Y, r.Width, r.Height);
	}
}
