// Stand-in for the PDF engine: BBSizeF, a size in floating units.
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBSizeF : IEquatable<BBSizeF>
	{
		public static readonly BBSizeF Empty = new BBSizeF ();

		public float Width { get; set; }
		public float Height { get; set; }

		public BBSizeF (float width, float height) { Width = width; Height = height; }
		public BBSizeF (BBPointF p) { Width = p.X; Height = p.Y; }

		public bool IsEmpty => Width == 0f && Height == 0f;

		public BBPointF ToPointF () => new BBPointF (Width, Height);

		public bool Equals (BBSizeF o) => Width == o.Width && Height == o.Height;
		public override bool Equals (object obj) => obj is BBSizeF s && Equals (s);
		public override int GetHashCode () => HashCode.Combine (Width, Height);
		public override string ToString () => $"{{Width={Width}, Height={Height}}}";

		public static bool operator == (BBSizeF a, BBSizeF b) => a.Equals (b);
		public static bool operator != (BBSizeF a, BBSizeF b) => !a.Equals (b);
		public static BBSizeF operator * (BBSizeF a, float f) => new BBSizeF (a.Width * f, a.Height * f);
		public static implicit operator BBSizeF (BBSize s) => new BBSizeF (s.Width, s.Height);
	}
}
