// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGSize.
using System;
using System.Drawing;

namespace CoreGraphics
{
	/// <summary>
	/// Holds a width and height that add and subtract per component, counts as empty only when both
	/// are zero, and converts to and from System.Drawing sizes.
	/// </summary>
	[Serializable]
	public struct CGSize : IEquatable<CGSize>
	{
		public static readonly CGSize Empty;

		public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize(double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }
		public CGSize(float width, float height) { Width = width; Height = height; }
		public CGSize(CGSize size) { Width = size.Width; Height = size.Height; }
		public CGSize(CGPoint point) { Width = point.X; Height = point.Y; }

		public nfloat Width { get; set; }
		public nfloat Height { get; set; }

		public bool IsEmpty => Width == 0 && Height == 0;

		public static CGSize Add(CGSize l, CGSize r) => l + r;
		public static CGSize Subtract(CGSize l, CGSize r) => l - r;

		public static CGSize operator +(CGSize l, CGSize r) => new CGSize(l.Width + r.Width, l.Height + r.Height);
		public static CGSize operator -(CGSize l, CGSize r) => new CGSize(l.Width - r.Width, l.Height - r.Height);
		public static bool operator ==(CGSize l, CGSize r) => l.Width == r.Width && l.Height == r.Height;
		public static bool operator !=(CGSize l, CGSize r) => !(l == r);

		public SizeF ToSizeF() => new SizeF((float)Width, (float)Height);
		public CGPoint ToPoint() => new CGPoint(Width, Height);

		public static implicit operator CGSize(SizeF s) => new CGSize(s.Width, s.Height);
		public static implicit operator CGSize(Size s) => new CGSize(s.Width, s.Height);
		public static explicit operator SizeF(CGSize s) => s.ToSizeF();

		public bool Equals(CGSize other) => this == other;
		public override bool Equals(object obj) => obj is CGSize s && this == s;
		public override int GetHashCode() => HashCode.Combine(Width, Height);
		public override string ToString() => "{" + Width + ", " + Height + "}";
	}
}
