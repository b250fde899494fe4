// Stand-in for Apple's ImageIO (Xamarin.Mac): CGImageSource.
using System;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace ImageIO
{
	/// <summary>Reads an image file's type and frames, decoded into RGBA images with SkiaSharp (a TIFF's pages with
	/// LibTiff).</summary>
	public class CGImageSource : IDisposable
	{
		readonly byte[] m_bytes;
		readonly SKCodec m_codec;

		CGImageSource(byte[] bytes)
		{
			m_bytes = bytes;
			m_codec = bytes == null ? null : SKCodec.Create(new SKMemoryStream(bytes));
		}

		public static CGImageSource FromData(NSData data) => data == null ? null : new CGImageSource(data.ToArray());

		/// <summary>
		/// The options are ignored here; Apple's source uses them, for example to cache decoded
		/// images or to allow floating-point pixels.
		/// </summary>
		public static CGImageSource FromData(NSData data, CGImageOptions options) => FromData(data);

		public static CGImageSource FromUrl(NSUrl url) => url != null && url.IsFileUrl && System.IO.File.Exists(url.Path) ? new CGImageSource(System.IO.File.ReadAllBytes(url.Path)) : null;

		public static CGImageSource FromUrl(NSUrl url, CGImageOptions options) => FromUrl(url);

		public static CGImageSource FromDataProvider(CGDataProvider provider) => provider == null ? null : new CGImageSource(provider.CopyData().ToArray());

		public static CGImageSource FromDataProvider(CGDataProvider provider, CGImageOptions options) => FromDataProvider(provider);

		/// <summary>The uniform type identifier of the file's format (public.png, public.jpeg, …), or null.</summary>
		public string TypeIdentifier
		{
			get
			{
				switch (m_codec?.EncodedFormat)
				{
					case SKEncodedImageFormat.Png: return "public.png";
					case SKEncodedImageFormat.Jpeg: return "public.jpeg";
					case SKEncodedImageFormat.Gif: return "com.compuserve.gif";
					case SKEncodedImageFormat.Bmp: return "com.microsoft.bmp";
					case SKEncodedImageFormat.Ico: return "com.microsoft.ico";
					case SKEncodedImageFormat.Webp: return "org.webmproject.webp";
					case SKEncodedImageFormat.Heif: return "public.heic";
					default: return IsTiff ? "public.tiff" : null;
				}
			}
		}

		bool IsTiff => m_bytes != null && m_bytes.Length > 4 && ((m_bytes[0] == 'I' && m_bytes[1] == 'I' && m_bytes[2] == 42) || (m_bytes[0] == 'M' && m_bytes[1] == 'M' && m_bytes[3] == 42));

		/// <summary>The frames SkiaSharp decodes, or a TIFF's pages (BitMiracle.LibTiff.NET 2.4.660).</summary>
		public nint ImageCount => m_codec != null ? Math.Max(1, m_codec.FrameCount) : IsTiff ? Tiff(t => t.NumberOfDirectories()) : 0;

		T Tiff<T>(Func<BitMiracle.LibTiff.Classic.Tiff, T> read)
		{
			using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("image", "r", new System.IO.MemoryStream(m_bytes), new BitMiracle.LibTiff.Classic.TiffStream()))
				return tiff == null ? default(T) : read(tiff);
		}

		/// <summary>A TIFF's page as RGBA rows, top row first (LibTiff).</summary>
		static CGImage TiffPage(BitMiracle.LibTiff.Classic.Tiff tiff, int index)
		{
			if (!tiff.SetDirectory((short)index))
				return null;
			int width = tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH)[0].ToInt(), height = tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH)[0].ToInt();
			var raster = new int[width * height];
			if (!tiff.ReadRGBAImageOriented(width, height, raster, BitMiracle.LibTiff.Classic.Orientation.TOPLEFT))
				return null;
			var bytes = new byte[raster.Length * 4];
			Buffer.BlockCopy(raster, 0, bytes, 0, bytes.Length);
			return new CGImage(width, height, 8, 32, width * 4, CGColorSpace.CreateDeviceRGB(), CGBitmapFlags.PremultipliedLast,
				new CGDataProvider(bytes), null, false, CGColorRenderingIntent.Default);
		}

		public CGImage CreateImage(int index, CGImageOptions options)
		{
			if (index < 0 || index >= ImageCount)
				return null;
			if (m_codec == null)
				return Tiff(t => TiffPage(t, index));
			// Every frame comes out as 8-bit premultiplied RGBA in device RGB, whereas Apple's
			// image keeps the file's own depth, colour model and colour space, such as a greyscale
			// JPEG or a 16-bit PNG.
			var info = new SKImageInfo(m_codec.Info.Width, m_codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
			using (var bitmap = new SKBitmap(info))
			{
				var result = m_codec.GetPixels(info, bitmap.GetPixels(), new SKCodecOptions(index));
				if (result != SKCodecResult.Success && result != SKCodecResult.IncompleteInput)
					return null;
				return new CGImage(info.Width, info.Height, 8, 32, info.RowBytes, CGColorSpace.CreateDeviceRGB(), CGBitmapFlags.PremultipliedLast,
					new CGDataProvider(bitmap.Bytes), null, false, CGColorRenderingIntent.Default);
			}
		}

		internal byte[] Bytes => m_bytes;

		public void Dispose() => m_codec?.Dispose();
	}

	public class CGImageOptions
	{
		public bool ShouldCache { get; set; }

		public bool ShouldAllowFloat { get; set; }
	}
}
