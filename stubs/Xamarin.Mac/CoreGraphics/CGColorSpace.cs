// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGColorSpace.
using System;

namespace CoreGraphics
{
	public class CGColorSpace : IDisposable
	{
		CGColorSpace(CGColorSpaceModel model, int components)
		{
			Model = model;
			Components = components;
		}

		public static CGColorSpace CreateDeviceRGB() => new CGColorSpace(CGColorSpaceModel.RGB, 3);
		public static CGColorSpace CreateDeviceGray() => new CGColorSpace(CGColorSpaceModel.Monochrome, 1);
		public static CGColorSpace CreateDeviceCmyk() => new CGColorSpace(CGColorSpaceModel.CMYK, 4);

		/// <summary>
		/// lastIndex is ignored here; Quartz reads lastIndex + 1 entries from colorTable.
		/// </summary>
		public static CGColorSpace CreateIndexed(CGColorSpace baseSpace, int lastIndex, byte[] colorTable)
			=> new CGColorSpace(CGColorSpaceModel.Indexed, 1) { BaseColorSpace = baseSpace, ColorTable = colorTable };

		public CGColorSpaceModel Model { get; }

		public nint Components { get; }

		public CGColorSpace BaseColorSpace { get; private set; }

		public byte[] ColorTable { get; private set; }

		public void Dispose() { }
	}

	public enum CGColorSpaceModel
	{
		Unknown = -1,
		Monochrome = 0,
		RGB = 1,
		CMYK = 2,
		Lab = 3,
		DeviceN = 4,
		Indexed = 5,
		Pattern = 6,
	}
}
