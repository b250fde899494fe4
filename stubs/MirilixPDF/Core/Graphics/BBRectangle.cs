// Stand-in for the PDF engine: BBRectangle, a rectangle in whole coordinates.
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBRectangle : IEquatable<BBRectangle>
	{
		public static readonly BBRectangle Empty = new BBRectangle ();

		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }

		public BBRectangle (int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
		public BBRectangle (BBPoint location, BBSize size) : this (location.X, location.Y, size.Width, size.Height) { }

		public int Left => X;
		public int Top => Y;
		public int Right => X + Width;
		public int Bottom => Y + Height;
		public BBPoint Location { get => new BBPoint (X, Y); set { X = value.X; Y = value.Y; } }
		public BBSize Size { get => new BBSize (Width, Height); set { Width = value.Width; Height = value.Height; } }
		public bool IsEmpty => Width <= 0 || Height <= 0;

		public bool Contains (int x, int y) => x >= X && x < Right && y >= Y && y < Bottom;
		public bool Contains (BBPoint p) => Contains (p.X, p.Y);
		public bool IntersectsWith (BBRectangle r) => r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom;
		public void Inflate (int dx, int dy) { X -= dx; Y -= dy; Width += 2 * dx; Height += 2 * dy; }
		public void Offset (int dx, int dy) { X += dx; Y += dy; }

		public static BBRectangle Round (BBRectangleF r) => new BBRectangle ((int)Math.Round (r.X), (int)Math.Round (r.Y), (int)Math.Round (r.Width), (int)Math.Round (r.Height));
		public static BBRectangle Truncate (BBRectangleF r) => new BBRectangle ((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
		public static BBRectangle FromLTRB (int l, int t, int r, int b) => new BBRectangle (l, t, r - l, b - t);
		public static BBRectangle Union (BBRectangle a, BBRectangle b) => FromLTRB (Math.Min (a.X, b.X), Math.Min (a.Y, b.Y), Math.Max (a.Right, b.Right), Math.Max (a.Bottom, b.Bottom));

		public bool Equals (BBRectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
		public override bool Equals (object obj) => obj is BBRectangle r && Equals (r);
		public override int GetHashCode () => HashCode.Combine (X, Y, Width, Height);

		public static bool operator == (BBRectangle a, BBRectangle b) => a.Equals (b);
		public static bool operator != (BBRectangle a, BBRectangle b) => !a.Equals (b);
	}
}
