// Stand-in for Apple's ImageIO (Xamarin.Mac): CGImageDestination.
using System;
using System.Collections.Generic;
using System.IO;
using Foundation;
using SkiaSharp;

namespace ImageIO
{
	/// <summary>Writes images to a file in the format named by its type identifier. PNG, JPEG and WebP are
	/// encoded with SkiaSharp (the first image); a type it cannot encode makes Close fail.</summary>
	public class CGImageDestination : IDisposable
	{
		readonly string m_path;
		readonly string m_type;
		readonly List<(CGImageSource, int)> m_images = new List<(CGImageSource, int)>();

		CGImageDestination(string path, string type)
		{
			m_path = path;
			m_type = type;
		}

		public static CGImageDestination Create(NSUrl url, string typeIdentifier, int imageCount)
			=> url != null && url.IsFileUrl ? new CGImageDestination(url.Path, typeIdentifier) : null;

		public void AddImage(CGImageSource source, int index, NSDictionary properties) => m_images.Add((source, index));

		public void AddImage(CGImageSource source, int index) => AddImage(source, index, null);

		readonly List<CoreGraphics.CGImage> m_cgImages = new List<CoreGraphics.CGImage>();

		/// <summary>A destination in memory; with no encoder for it, Close writes nothing into the data.</summary>
		public static CGImageDestination Create(NSMutableData data, string typeIdentifier, int imageCount, NSDictionary options)
			=> data != null ? new CGImageDestination(null, typeIdentifier) : null;

		/// <summary>An image without encoded bytes (drawn by CoreGraphics); the stand-in keeps no pixels to write.</summary>
		public void AddImage(CoreGraphics.CGImage image, NSDictionary properties) { if (image != null) m_cgImages.Add(image); }

		public bool Close()
		{
			SKEncodedImageFormat format;
			switch (m_type)
			{
				case "public.png": format = SKEncodedImageFormat.Png; break;
				case "public.jpeg": format = SKEncodedImageFormat.Jpeg; break;
				case "org.webmproject.webp": format = SKEncodedImageFormat.Webp; break;
				default: return false;
			}
			if (m_images.Count == 0 || m_path == null)
				return false;
			var (source, index) = m_images[0];
			using (var codec = SKCodec.Create(new SKMemoryStream(source.Bytes)))
			{
				if (codec == null)
					return false;
				var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
				using (var bitmap = new SKBitmap(info))
				{
					codec.GetPixels(info, bitmap.GetPixels(), new SKCodecOptions(index));
					using (var data = bitmap.Encode(format, 90))
					{
						if (data == null)
							return false;
						File.WriteAllBytes(m_path, data.ToArray());
						return true;
					}
				}
			}
		}

		public void Dispose() { }
	}
}
