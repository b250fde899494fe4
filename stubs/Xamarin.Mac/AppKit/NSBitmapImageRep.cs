// Stand-in for Apple's AppKit (Xamarin.Mac): NSBitmapImageRep.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A bitmap of a size, with the data it was read from; no pixels are decoded or encoded here.</summary>
	public class NSBitmapImageRep : NSImageRep
	{
		NSData m_data;
		CGImage m_cgImage;

		public NSBitmapImageRep () : base () { }
		protected NSBitmapImageRep (NSObjectFlag t) : base (t) { }
		protected internal NSBitmapImageRep (IntPtr handle) : base (handle) { }

		public NSBitmapImageRep (CGImage cgImage) : base ()
		{
			m_cgImage = cgImage;
			PixelsWide = cgImage?.Width ?? 0;
			PixelsHigh = cgImage?.Height ?? 0;
			Size = new CGSize (PixelsWide, PixelsHigh);
		}

		/// <summary>A bitmap of the Core Image image's extent (its image, when it was made from one).</summary>
		public NSBitmapImageRep (CoreImage.CIImage ciImage) : base ()
		{
			m_cgImage = ciImage?.CGImage;
			PixelsWide = ciImage == null ? 0 : (nint)(double)ciImage.Extent.Width;
			PixelsHigh = ciImage == null ? 0 : (nint)(double)ciImage.Extent.Height;
			Size = new CGSize (PixelsWide, PixelsHigh);
		}

		/// <summary>The bitmap of image data whose size can be read, else null.</summary>
		public static NSImageRep ImageRepFromData (NSData data)
		{
			var size = NSImage.ReadSize (data?.ToArray ());
			if (size == null)
				return null;
			return new NSBitmapImageRep {
				m_data = data, Size = size.Value, PixelsWide = (nint)(double)size.Value.Width, PixelsHigh = (nint)(double)size.Value.Height,
			};
		}

		public virtual CGImage CGImage => m_cgImage ?? (m_cgImage = PixelsWide > 0 && PixelsHigh > 0 ? new CGImage (PixelsWide, PixelsHigh) : null);

		/// <summary>No image encoder is had here: the data the bitmap was read from comes back, whatever the type asked.</summary>
		public virtual NSData RepresentationUsingTypeProperties (NSBitmapImageFileType storageType, NSDictionary properties) => m_data;
		public virtual NSData RepresentationUsingTypeProperties (NSBitmapImageFileType storageType) => m_data;
	}
}
