// Stand-in for Apple's CoreImage (Xamarin.Mac): CIImage.
using System;
using CoreGraphics;
using CoreVideo;
using Foundation;

namespace CoreImage
{
	/// <summary>An image recipe: keeps its extent and the image or buffer it was made from.</summary>
	public class CIImage : NSObject
	{
		CIImage(CGRect extent) { Extent = extent; }

		public static CIImage FromImageBuffer(CVImageBuffer imageBuffer)
		{
			var pixels = imageBuffer as CVPixelBuffer;
			return new CIImage(pixels == null ? CGRect.Empty : new CGRect(0, 0, pixels.Width, pixels.Height));
		}

		public static CIImage FromCGImage(CGImage image) => new CIImage(new CGRect(0, 0, image.Width, image.Height)) { CGImage = image };

		public CGRect Extent { get; }

		public CGImage CGImage { get; private set; }
	}
}
