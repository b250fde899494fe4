// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGColor.
using System;
using System.Linq;

namespace CoreGraphics
{
	/// <summary>A colour: its colour space and components (the last one alpha).</summary>
	public class CGColor : IDisposable, IEquatable<CGColor>
	{
		public CGColor(nfloat red, nfloat green, nfloat blue) : this(red, green, blue, 1) { }

		public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			ColorSpace = CGColorSpace.CreateDeviceRGB();
			Components = new[] { red, green, blue, alpha };
		}

		public CGColor(nfloat gray, nfloat alpha)
		{
			ColorSpace = CGColorSpace.CreateDeviceGray();
			Components = new[] { gray, alpha };
		}

		public CGColor(CGColorSpace colorspace, nfloat[] components)
		{
			ColorSpace = colorspace;
			Components = (nfloat[])components.Clone();
		}

		public CGColor(CGColor source, nfloat alpha)
		{
			ColorSpace = source.ColorSpace;
			Components = source.Components.Take(source.Components.Length - 1).Concat(new[] { alpha }).ToArray();
		}

		public CGColorSpace ColorSpace { get; }

		public nfloat[] Components { get; }

		public nint NumberOfComponents => Components.Length;

		public nfloat Alpha => Components[Components.Length - 1];

		public CGColor WithAlpha(nfloat alpha) => new CGColor(this, alpha);

		public bool Equals(CGColor other) => other != null && other.ColorSpace.Model == ColorSpace.Model && other.Components.SequenceEqual(Components);

		public override bool Equals(object obj) => Equals(obj as CGColor);

		public override int GetHashCode() => Components.Aggregate(0, (h, c) => h * 31 + c.GetHashCode());

		public static bool operator ==(CGColor a, CGColor b) => a is null ? b is null : a.Equals(b);

		public static bool operator !=(CGColor a, CGColor b) => !(a == b);

		/// <summary>
		/// Dispose does nothing in this stub, unlike Xamarin.Mac, where disposing a CGColor
		/// releases its native colour.
		/// </summary>
		public void Dispose() { }
	}
}
