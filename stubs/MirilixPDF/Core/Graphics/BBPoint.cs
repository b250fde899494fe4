// Stand-in for the PDF engine: BBPoint, a point in whole coordinates.
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBPoint : IEquatable<BBPoint>
	{
		public static readonly BBPoint Empty = new BBPoint ();

		public int X { get; set; }
		public int Y { get; set; }

		public BBPoint (int x, int y) { X = x; Y = y; }
		/// <summary>From fractional coordinates, cut to whole ones.</summary>
		public BBPoint (float x, float y) : this ((int)x, (int)y) { }

		public bool IsEmpty => X == 0 && Y == 0;

		public void Offset (int dx, int dy) { X += dx; Y += dy; }

		public static BBPoint Round (BBPointF p) => new BBPoint ((int)Math.Round (p.X), (int)Math.Round (p.Y));
		public static BBPoint Truncate (BBPointF p) => new BBPoint ((int)p.X, (int)p.Y);

		public bool Equals (BBPoint o) => X == o.X && Y == o.Y;
		public override bool Equals (object obj) => obj is BBPoint p && Equals (p);
		public override int GetHashCode () => HashCode.Combine (X, Y);
		public override string ToString () => $"{{X={X}, Y={Y}}}";

		public static bool operator == (BBPoint a, BBPoint b) => a.Equals (b);
		public static bool operator != (BBPoint a, BBPoint b) => !a.Equals (b);
	}
}
