/*
 * Shared device-RGB colours used by the Mac views. Each channel is written as a 0–255 value
 * divided by 255, with alpha 1.
 */
using System;
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
	public static class Constants
	{
		/// <summary>
		/// Both operands are cast to nfloat before dividing, so the quotient is fractional: 131/255
		/// gives about 0.514. Plain integer division would give 0 for every channel below 255.
		/// </summary>
		public static readonly NSColor JUICY_BLUE = NSColor.FromDeviceRgba((nfloat)0.0 / (nfloat)255, (nfloat)131 / (nfloat)255, (nfloat)219 / (nfloat)255, 1f);
		/// <summary>
		/// The red channel is given as 1 directly and the blue as 0. The green channel is 153/255 =
		/// 0.6.
		/// </summary>
		public static readonly NSColor BB_ORANGE = NSColor.FromDeviceRgba(1, (nfloat)153 / (nfloat)255, 0, 1f);
		public static readonly NSColor DARK_GREY = NSColor.FromDeviceRgba((nfloat)34 / (nfloat)255, (nfloat)34 / (nfloat)255, (nfloat)34 / (nfloat)255, 1f);
		public static readonly NSColor LIGHT_GREY = NSColor.FromDeviceRgba((nfloat)68 / (nfloat)255, (nfloat)68 / (nfloat)255, (nfloat)68 / (nfloat)255, 1f);
		public static readonly NSColor LIGHTEST_GREY = NSColor.FromDeviceRgba((nfloat)96 / (nfloat)255, (nfloat)96 / (nfloat)255, (nfloat)96 / (nfloat)255, 1f);
		public static readonly NSColor BB_GREEN = NSColor.FromDeviceRgba((nfloat)141 / (nfloat)255, (nfloat)198 / (nfloat)255, (nfloat)63 / (nfloat)255, 1f);
		public static readonly NSColor DARKER_GREY = NSColor.FromDeviceRgba((nfloat)24 / (nfloat)255.0, (nfloat)24 / (nfloat)255, (nfloat)24 / (nfloat)255, 1f);
		public static readonly NSColor MUTED_BLACK = NSColor.FromDeviceRgba((nfloat)3 / (nfloat)255d, (nfloat)3 / (nfloat)255d, (nfloat)3 / (nfloat)255d, 1f);



	}
}
