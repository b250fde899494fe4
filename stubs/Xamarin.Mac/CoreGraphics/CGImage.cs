// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGImage.
using System;

namespace CoreGraphics
{
	/// <summary>A bitmap image's size; no pixels are kept.</summary>
	public class CGImage : IDisposable
	{
		public CGImage(nint width, nint height)
		{
			Width = width;
			Height = height;
		}

		public nint Width { get; }

		public nint Height { get; }

		public void Dispose() { }
	}
}
