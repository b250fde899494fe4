// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGGradient.
using System;

namespace CoreGraphics
{
	/// <summary>Keeps its colour space, colour components and stop locations.</summary>
	public class CGGradient : IDisposable
	{
		public CGGradient(CGColorSpace colorspace, nfloat[] components, nfloat[] locations)
		{
			ColorSpace = colorspace;
			Components = components;
			Locations = locations;
		}

		public CGGradient(CGColorSpace colorspace, nfloat[] components) : this(colorspace, components, null) { }

		public CGGradient(CGColorSpace colorspace, CGColor[] colors, nfloat[] locations)
		{
			ColorSpace = colorspace;
			Colors = colors;
			Locations = locations;
		}

		public CGGradient(CGColorSpace colorspace, CGColor[] colors) : this(colorspace, colors, null) { }

		public CGColorSpace ColorSpace { get; }
		public nfloat[] Components { get; }
		public CGColor[] Colors { get; }
		public nfloat[] Locations { get; }

		/// <summary>
		/// Dispose releases nothing in this stub, while Xamarin.Mac releases the native gradient.
		/// </summary>
		public void Dispose() { }
	}
}
