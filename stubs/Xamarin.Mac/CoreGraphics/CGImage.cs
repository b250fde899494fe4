// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGImage.
using System;

namespace CoreGraphics
{
	/// <summary>An image of a pixel size; the stand-in keeps no pixels.</summary>
	public class CGImage : IDisposable
	{
		public CGImage (nint width, nint height, CGColorSpace colorSpace = null)
		{
			Width = width;
			Height = height;
			ColorSpace = colorSpace;
		}

		public nint Width { get; }
		public nint Height { get; }
		public CGColorSpace ColorSpace { get; }

		public void Dispose () { }
	}
}
