// Stand-in for the PDF engine: BBPointF, a point in floating coordinates.
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBPointF : IEquatable<BBPointF>
	{
		public static readonly BBPointF Empty = new BBPointF ();

		public float X { get; set; }
		public float Y { get; set; }

		public BBPointF (float x, float y) { X = x; Y = y; }
		public BBPointF (double x, double y) { X = (float)x; Y = (float)y; }
		public BBPointF (BBPointF p) { X = p.X; Y = p.Y; }

		public bool IsEmpty => X == 0f && Y == 0f;

		/// <summary>Distance from the origin.</summary>
		public float Length => (float)Math.Sqrt (X * X + Y * Y);

		public BBPointF Clone () => new BBPointF (X, Y);

		public void Offset (float dx, float dy) { X += dx; Y += dy; }
		public void Offset (BBPointF p) { X += p.X; Y += p.Y; }

		public float Distance (BBPointF p) => Distance (this, p);
		public static float Distance (BBPointF a, BBPointF b)
		{
			var dx = a.X - b.X; var dy = a.Y - b.Y;
			return (float)Math.Sqrt (dx * dx + dy * dy);
		}

		public bool Equals (BBPointF o) => X == o.X && Y == o.Y;
		public override bool Equals (object obj) => obj is BBPointF p && Equals (p);
		public override int GetHashCode () => HashCode.Combine (X, Y);
		public override string ToString () => $"{{X={X}, Y={Y}}}";

		public static bool operator == (BBPointF a, BBPointF b) => a.Equals (b);
		public static bool operator != (BBPointF a, BBPointF b) => !a.Equals (b);
		public static BBPointF operator + (BBPointF a, BBPointF b) => new BBPointF (a.X + b.X, a.Y + b.Y);
		public static BBPointF operator - (BBPointF a, BBPointF b) => new BBPointF (a.X - b.X, a.Y - b.Y);
		public static BBPointF operator + (BBPointF a, BBSizeF b) => new BBPointF (a.X + b.Width, a.Y + b.Height);
		public static BBPointF operator - (BBPointF a, BBSizeF b) => new BBPointF (a.X - b.Width, a.Y - b.Height);
		public static BBPointF operator - (BBPointF a) => new BBPointF (-a.X, -a.Y);
		public static BBPointF operator * (BBPointF a, float f) => new BBPointF (a.X * f, a.Y * f);
		public static BBPointF operator / (BBPointF a, float f) => new BBPointF (a.X / f, a.Y / f);
		public static implicit operator BBPointF (BBPoint p) => new BBPointF (p.X, p.Y);
	}
}
