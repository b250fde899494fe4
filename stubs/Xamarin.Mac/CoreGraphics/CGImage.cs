// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGImage.
using System;
using SkiaSharp;

namespace CoreGraphics
{
	/// <summary>A bitmap: its size, pixel layout and the bytes it was made from (PNG data is decoded to RGBA).</summary>
	public class CGImage : IDisposable
	{
		public CGImage(nint width, nint height)
			: this((int)width, (int)height, 8, 32, (int)width * 4, CGColorSpace.CreateDeviceRGB(), CGBitmapFlags.PremultipliedLast, null, null, false, CGColorRenderingIntent.Default) { }

		public CGImage(int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGColorSpace colorSpace,
			CGBitmapFlags bitmapFlags, CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
		{
			Width = width;
			Height = height;
			BitsPerComponent = bitsPerComponent;
			BitsPerPixel = bitsPerPixel;
			BytesPerRow = bytesPerRow;
			ColorSpace = colorSpace;
			BitmapInfo = bitmapFlags;
			DataProvider = provider ?? new CGDataProvider(new byte[Math.Max(0, bytesPerRow * height)]);
			Decode = decode;
			ShouldInterpolate = shouldInterpolate;
			RenderingIntent = intent;
		}

		public CGImage(int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGColorSpace colorSpace,
			CGImageAlphaInfo alphaInfo, CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
			: this(width, height, bitsPerComponent, bitsPerPixel, bytesPerRow, colorSpace, (CGBitmapFlags)alphaInfo, provider, decode, shouldInterpolate, intent) { }

		public static CGImage CreateMask(int width, int height, int bitsPerComponent, int bitsPerPixel, int bytesPerRow, CGDataProvider provider, nfloat[] decode, bool shouldInterpolate)
		{
			return new CGImage(width, height, bitsPerComponent, bitsPerPixel, bytesPerRow, null, CGBitmapFlags.None, provider, decode, shouldInterpolate, CGColorRenderingIntent.Default) { IsMask = true };
		}

		/// <summary>Decodes the PNG held by the provider; null when the bytes are not an image.</summary>
		public static CGImage FromPNG(CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
		{
			using (var bitmap = SKBitmap.Decode(provider.Bytes))
			{
				if (bitmap == null)
					return null;
				using (var rgba = bitmap.Copy(SKColorType.Rgba8888))
				{
					var bytes = rgba.Bytes;
					// SkiaSharp decodes any image format it reads, so this stub accepts non-PNG
					// data. Core Graphics' FromPNG takes only PNG data.
					return new CGImage(rgba.Width, rgba.Height, 8, 32, rgba.RowBytes, CGColorSpace.CreateDeviceRGB(),
						CGBitmapFlags.PremultipliedLast, new CGDataProvider(bytes), decode, shouldInterpolate, intent);
				}
			}
		}

		/// <summary>
		/// JPEG goes through the same SkiaSharp decoder, so this stub accepts any format it reads,
		/// while Core Graphics' FromJPEG takes only JPEG data.
		/// </summary>
		public static CGImage FromJPEG(CGDataProvider provider, nfloat[] decode, bool shouldInterpolate, CGColorRenderingIntent intent)
			=> FromPNG(provider, decode, shouldInterpolate, intent);

		public nint Width { get; }
		public nint Height { get; }
		public nint BitsPerComponent { get; }
		public nint BitsPerPixel { get; }
		public nint BytesPerRow { get; }
		public CGColorSpace ColorSpace { get; }
		public CGBitmapFlags BitmapInfo { get; }
		public CGImageAlphaInfo AlphaInfo => (CGImageAlphaInfo)(BitmapInfo & CGBitmapFlags.AlphaInfoMask);
		public CGDataProvider DataProvider { get; }
		public nfloat[] Decode { get; }
		public bool ShouldInterpolate { get; }
		public CGColorRenderingIntent RenderingIntent { get; }
		public bool IsMask { get; private set; }

		/// <summary>
		/// Clone gives back this same object in this stub, while Xamarin.Mac returns a new wrapper
		/// around the retained image.
		/// </summary>
		public CGImage Clone() => this;

		/// <summary>The part of the image inside the rectangle (rows and columns copied).</summary>
		public CGImage WithImageInRect(CGRect rect)
		{
			var r = CGRect.Intersect(rect.Integral(), new CGRect(0, 0, Width, Height));
			int bytesPerPixel = (int)BitsPerPixel / 8;
			if (r.IsEmpty || bytesPerPixel == 0)
				return null;
			int w = (int)r.Width, h = (int)r.Height, rowBytes = w * bytesPerPixel;
			var src = DataProvider.Bytes;
			var dst = new byte[rowBytes * h];
			for (int y = 0; y < h; y++)
				Array.Copy(src, ((int)r.Y + y) * (int)BytesPerRow + (int)r.X * bytesPerPixel, dst, y * rowBytes, rowBytes);
			return new CGImage(w, h, (int)BitsPerComponent, (int)BitsPerPixel, rowBytes, ColorSpace, BitmapInfo, new CGDataProvider(dst), Decode, ShouldInterpolate, RenderingIntent);
		}

		/// <summary>The image with a mask attached; nothing is composited here, so the pixels stay as they are.</summary>
		public CGImage WithMask(CGImage mask) => new CGImage((int)Width, (int)Height, (int)BitsPerComponent, (int)BitsPerPixel, (int)BytesPerRow, ColorSpace, BitmapInfo, DataProvider, Decode, ShouldInterpolate, RenderingIntent);

		public void Dispose() { }
	}
}
