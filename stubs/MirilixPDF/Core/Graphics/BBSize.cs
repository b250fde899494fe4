// Stand-in for the PDF engine: BBSize, a size in whole units.
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBSize : IEquatable<BBSize>
	{
		public static readonly BBSize Empty = new BBSize ();

		public int Width { get; set; }
		public int Height { get; set; }

		public BBSize (int width, int height) { Width = width; Height = height; }

		public bool IsEmpty => Width == 0 && Height == 0;

		public static BBSize Round (BBSizeF s) => new BBSize ((int)Math.Round (s.Width), (int)Math.Round (s.Height));

		public bool Equals (BBSize o) => Width == o.Width && Height == o.Height;
		public override bool Equals (object obj) => obj is BBSize s && Equals (s);
		public override int GetHashCode () => HashCode.Combine (Width, Height);

		public static bool operator == (BBSize a, BBSize b) => a.Equals (b);
		public static bool operator != (BBSize a, BBSize b) => !a.Equals (b);
	}
}
