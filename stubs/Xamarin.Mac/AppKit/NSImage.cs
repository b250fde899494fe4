// Stand-in for Apple's AppKit (Xamarin.Mac): NSImage.
using System;
using System.IO;
using ImageIO;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSImage : NSObject
	{
		public NSImage () : base () { }
		protected NSImage (NSObjectFlag t) : base (t) { }
		protected internal NSImage (IntPtr handle) : base (handle) { }

		public NSImage (CGSize size) : base () { Size = size; }

		/// <summary>An image of the CGImage; an empty size takes the image's pixel size.</summary>
		public NSImage (CGImage cgImage, CGSize size) : base ()
		{
			CGImage = cgImage;
			Size = (size.Width == 0 && size.Height == 0 && cgImage != null) ? new CGSize (cgImage.Width, cgImage.Height) : size;
		}

		/// <summary>Null when the stream holds no image whose size can be read.</summary>
		public static NSImage FromStream (Stream stream)
		{
			var ms = new MemoryStream ();
			stream.CopyTo (ms);
			using (var source = CGImageSource.FromDataProvider (new CGDataProvider (ms.ToArray ()))) {
				var image = source.CreateImage (0, null);
				return image == null ? null : new NSImage (image, CGSize.Empty);
			}
		}

		public virtual CGSize Size { get; set; }
		public CGImage CGImage { get; private set; }
		public bool IsFocusLocked { get; private set; }

		/// <summary>The image as a CGImage of its size in points (an empty rect is set to the whole image).</summary>
		public virtual CGImage AsCGImage (ref CGRect proposedDestRect, NSGraphicsContext referenceContext, NSDictionary hints)
		{
			if (proposedDestRect.Width == 0 && proposedDestRect.Height == 0)
				proposedDestRect = new CGRect (new CGPoint (0, 0), Size);
			return CGImage ?? new CGImage ((nint)Math.Ceiling ((double)proposedDestRect.Width), (nint)Math.Ceiling ((double)proposedDestRect.Height));
		}

		public virtual void LockFocus () { IsFocusLocked = true; }
		public virtual void UnlockFocus () { IsFocusLocked = false; }

		// Drawing draws nothing.
		public virtual void Draw (CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) { }
		public virtual void Draw (CGPoint point, CGRect fromRect, NSCompositingOperation op, nfloat delta) { }
	}
}
