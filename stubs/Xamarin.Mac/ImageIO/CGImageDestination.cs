// Stand-in for Apple's ImageIO (Xamarin.Mac): CGImageDestination.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using SkiaSharp;

namespace ImageIO
{
	/// <summary>Writes images to a file, or into data in memory, in the format named by its type identifier. PNG,
	/// JPEG and WebP are encoded with SkiaSharp, GIF with SixLabors.ImageSharp 2.1.13 (the first image), TIFF with
	/// BitMiracle.LibTiff.NET 2.4.660 (every image, a page each); a type none encodes makes Close fail.</summary>
	public class CGImageDestination : IDisposable
	{
		readonly string m_path;
		readonly NSMutableData m_data;
		readonly string m_type;
		readonly List<(CGImageSource, int)> m_images = new List<(CGImageSource, int)>();
		readonly List<CoreGraphics.CGImage> m_cgImages = new List<CoreGraphics.CGImage>();

		CGImageDestination(string path, string type)
		{
			m_path = path;
			m_type = type;
		}

		CGImageDestination(NSMutableData data, string type)
		{
			m_data = data;
			m_type = type;
		}

		/// <summary>The encoded image goes to the file, or becomes the data's bytes.</summary>
		void Emit(byte[] bytes)
		{
			if (m_path != null)
				File.WriteAllBytes(m_path, bytes);
			else
				m_data.SetData(NSData.FromArray(bytes));
		}

		public static CGImageDestination Create(NSUrl url, string typeIdentifier, int imageCount)
			=> url != null && url.IsFileUrl ? new CGImageDestination(url.Path, typeIdentifier) : null;

		/// <summary>
		/// The properties are ignored, so options such as lossy compression quality never reach the
		/// encoder, which Apple's destination applies to each image.
		/// </summary>
		public void AddImage(CGImageSource source, int index, NSDictionary properties) => m_images.Add((source, index));

		public void AddImage(CGImageSource source, int index) => AddImage(source, index, null);

		/// <summary>A destination in memory: Close puts the encoded image into the data.</summary>
		public static CGImageDestination Create(NSMutableData data, string typeIdentifier, int imageCount, NSDictionary options)
			=> data != null ? new CGImageDestination(data, typeIdentifier) : null;

		public void AddImage(CoreGraphics.CGImage image, NSDictionary properties) => m_cgImages.Add(image);

		public bool Close()
		{
			SKEncodedImageFormat format;
			switch (m_type)
			{
				case "public.png": format = SKEncodedImageFormat.Png; break;
				case "public.jpeg": format = SKEncodedImageFormat.Jpeg; break;
				case "org.webmproject.webp": format = SKEncodedImageFormat.Webp; break;
				case "public.tiff": return WriteTiff();
				case "com.compuserve.gif": return Write(new SixLabors.ImageSharp.Formats.Gif.GifEncoder());
				default: return false;
			}
			if (m_path == null && m_data == null)
				return false;
			// Images added as CGImage are used before those added from a source, whatever the
			// order of the AddImage calls; Apple keeps the order in which images were added.
			if (m_cgImages.Count > 0)
				return Write(m_cgImages[0], format);
			if (m_images.Count == 0)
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
						Emit(data.ToArray());
						return true;
					}
				}
			}
		}

		/// <summary>Encodes an 8-bit RGBA (or RGBX) image from its pixel bytes.</summary>
		bool Write(CoreGraphics.CGImage image, SKEncodedImageFormat format)
		{
			if (image.BitsPerComponent != 8 || image.BitsPerPixel != 32)
				return false;
			// Every 32-bit layout is read as RGBA, with only the none and skip-last alpha kinds
			// taken as opaque and all others as premultiplied, so alpha-first or non-premultiplied
			// pixels are encoded with their channels or alpha misread; Apple's destination
			// converts from the image's own bitmap info.
			var alpha = image.AlphaInfo == CoreGraphics.CGImageAlphaInfo.NoneSkipLast || image.AlphaInfo == CoreGraphics.CGImageAlphaInfo.None ? SKAlphaType.Opaque : SKAlphaType.Premul;
			var info = new SKImageInfo((int)image.Width, (int)image.Height, SKColorType.Rgba8888, alpha);
			var bytes = image.DataProvider.CopyData().ToArray();
			var handle = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);
			try
			{
				using (var bitmap = new SKBitmap())
				{
					if (!bitmap.InstallPixels(info, handle.AddrOfPinnedObject(), (int)image.BytesPerRow))
						return false;
					using (var data = bitmap.Encode(format, 90))
					{
						if (data == null)
							return false;
						Emit(data.ToArray());
						return true;
					}
				}
			}
			finally
			{
				handle.Free();
			}
		}

		/// <summary>Encodes the first image with ImageSharp: an 8-bit RGBA (or RGBX) image from its pixel rows, or the
		/// frame of an image source that ImageSharp decodes.</summary>
		bool Write(SixLabors.ImageSharp.Formats.IImageEncoder encoder)
		{
			if (m_path == null && m_data == null)
				return false;
			SixLabors.ImageSharp.Image image;
			if (m_cgImages.Count > 0)
			{
				var cg = m_cgImages[0];
				if (cg.BitsPerComponent != 8 || cg.BitsPerPixel != 32)
					return false;
				int width = (int)cg.Width, height = (int)cg.Height, stride = (int)cg.BytesPerRow;
				var bytes = cg.DataProvider.CopyData().ToArray();
				var pixels = new byte[width * height * 4];
				for (int y = 0; y < height; y++)
					Buffer.BlockCopy(bytes, y * stride, pixels, y * width * 4, width * 4);
				image = SixLabors.ImageSharp.Image.LoadPixelData<SixLabors.ImageSharp.PixelFormats.Rgba32>(pixels, width, height);
			}
			else if (m_images.Count > 0)
			{
				var (source, index) = m_images[0];
				try
				{
					image = SixLabors.ImageSharp.Image.Load(source.Bytes);
				}
				catch (SixLabors.ImageSharp.ImageFormatException)
				{
					return false;
				}
				if (index > 0 && index < image.Frames.Count)
				{
					using (var all = image)
						image = all.Frames.CloneFrame(index);
				}
			}
			else
				return false;
			using (image)
			using (var stream = new MemoryStream())
			{
				image.Save(stream, encoder);
				Emit(stream.ToArray());
				return true;
			}
		}

		/// <summary>A TIFF of every image, a page each of its own size, from its 8-bit RGBA (or RGBX) pixel rows
		/// (BitMiracle.LibTiff.NET 2.4.660).</summary>
		bool WriteTiff()
		{
			var pages = m_cgImages.Concat(m_images.Select(i => i.Item1.CreateImage(i.Item2, null))).ToList();
			if ((m_path == null && m_data == null) || pages.Count == 0 || pages.Any(p => p == null || p.BitsPerComponent != 8 || p.BitsPerPixel != 32))
				return false;
			var stream = new MemoryStream();
			using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("image", "w", stream, new BitMiracle.LibTiff.Classic.TiffStream()))
			{
				for (int n = 0; n < pages.Count; n++)
				{
					int width = (int)pages[n].Width, height = (int)pages[n].Height, stride = (int)pages[n].BytesPerRow;
					var bytes = pages[n].DataProvider.CopyData().ToArray();
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, width);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, height);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 8);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 4);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.EXTRASAMPLES, 1, new short[] { (short)BitMiracle.LibTiff.Classic.ExtraSample.UNASSALPHA });
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.RGB);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PLANARCONFIG, BitMiracle.LibTiff.Classic.PlanarConfig.CONTIG);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, height);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SUBFILETYPE, BitMiracle.LibTiff.Classic.FileType.PAGE);
					tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PAGENUMBER, n, pages.Count);
					var row = new byte[width * 4];
					for (int y = 0; y < height; y++)
					{
						Buffer.BlockCopy(bytes, y * stride, row, 0, row.Length);
						tiff.WriteScanline(row, y);
					}
					tiff.WriteDirectory();
				}
			}
			Emit(stream.ToArray());
			return true;
		}

		public void Dispose() { }
	}
}
