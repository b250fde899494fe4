// Stand-in for Apple's ImageIO (Xamarin.Mac): CGImageSource.
using System;
using CoreGraphics;
using Foundation;

namespace ImageIO
{
	/// <summary>Reads the pixel size from a PNG, GIF or JPEG header; other data gives no image.</summary>
	public class CGImageSource : IDisposable
	{
		readonly byte[] m_bytes;

		CGImageSource (byte[] bytes) { m_bytes = bytes ?? Array.Empty<byte> (); }

		public static CGImageSource FromDataProvider (CGDataProvider provider) => new CGImageSource (provider?.Bytes);

		public CGImage CreateImage (int index, NSDictionary options)
		{
			var b = m_bytes;
			if (index != 0)
				return null;
			// PNG: IHDR width and height, big-endian, at bytes 16 and 20.
			if (b.Length >= 24 && b [0] == 0x89 && b [1] == 'P' && b [2] == 'N' && b [3] == 'G')
				return new CGImage (BE32 (b, 16), BE32 (b, 20), CGColorSpace.CreateDeviceRGB ());
			// GIF: logical screen width and height, little-endian, at bytes 6 and 8.
			if (b.Length >= 10 && b [0] == 'G' && b [1] == 'I' && b [2] == 'F')
				return new CGImage (b [6] | (b [7] << 8), b [8] | (b [9] << 8), CGColorSpace.CreateDeviceRGB ());
			// JPEG: the first start-of-frame segment holds height then width.
			if (b.Length >= 4 && b [0] == 0xFF && b [1] == 0xD8) {
				int i = 2;
				while (i + 9 < b.Length && b [i] == 0xFF) {
					int marker = b [i + 1], len = (b [i + 2] << 8) | b [i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return new CGImage ((b [i + 7] << 8) | b [i + 8], (b [i + 5] << 8) | b [i + 6], CGColorSpace.CreateDeviceRGB ());
					i += 2 + len;
				}
			}
			return null;
		}

		static int BE32 (byte[] b, int i) => (b [i] << 24) | (b [i + 1] << 16) | (b [i + 2] << 8) | b [i + 3];

		public void Dispose () { }
	}
}
