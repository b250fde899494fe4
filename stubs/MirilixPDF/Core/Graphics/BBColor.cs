// Stand-in for the PDF engine: BBColor, an ARGB colour.
using System;

namespace Mirilix.Core.Graphics
{
	[Serializable]
	public partial struct BBColor : IEquatable<BBColor>
	{
		public static readonly BBColor Empty = new BBColor ();
		public static BBColor Transparent => FromArgb (0, 255, 255, 255);
		public static BBColor Black => FromArgb (0, 0, 0);
		public static BBColor White => FromArgb (255, 255, 255);
		public static BBColor Red => FromArgb (255, 0, 0);
		public static BBColor Blue => FromArgb (0, 0, 255);
		public static BBColor Yellow => FromArgb (255, 255, 0);
		public static BBColor Gray => FromArgb (128, 128, 128);
		public static BBColor LightGray => FromArgb (211, 211, 211);
		public static BBColor DarkGray => FromArgb (169, 169, 169);
		/// <summary>The colour to use for it on a dark appearance; the stand-in has none, so the colour as given.</summary>
		public static BBColor DarkDark (BBColor pColor) => pColor;
		public static BBColor BurlyWood => FromArgb (222, 184, 135);
		public static BBColor BB_BLUE10 => FromArgb (0, 94, 184);
		public static BBColor BB_ORANGE => FromArgb (255, 140, 0);

		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		BBColor (int a, int r, int g, int b)
		{
			A = (byte)Math.Clamp (a, 0, 255); R = (byte)Math.Clamp (r, 0, 255);
			G = (byte)Math.Clamp (g, 0, 255); B = (byte)Math.Clamp (b, 0, 255);
		}

		public static BBColor FromArgb (int a, int r, int g, int b) => new BBColor (a, r, g, b);
		public static BBColor FromArgb (int r, int g, int b) => new BBColor (255, r, g, b);
		public static BBColor FromArgb (int a, BBColor c) => new BBColor (a, c.R, c.G, c.B);
		public static BBColor FromArgb (int argb) => new BBColor ((argb >> 24) & 0xFF, (argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF);
		public static BBColor FromArgb (uint argb) => FromArgb (unchecked((int)argb));

		public int ToArgb () => (A << 24) | (R << 16) | (G << 8) | B;

		public bool IsEmpty => Equals (Empty);

		public bool Equals (BBColor o) => A == o.A && R == o.R && G == o.G && B == o.B;
		public override bool Equals (object obj) => obj is BBColor c && Equals (c);
		public override int GetHashCode () => ToArgb ();
		public override string ToString () => $"BBColor [A={A}, R={R}, G={G}, B={B}]";

		public static bool operator == (BBColor a, BBColor b) => a.Equals (b);
		public static bool operator != (BBColor a, BBColor b) => !a.Equals (b);
	}
}
