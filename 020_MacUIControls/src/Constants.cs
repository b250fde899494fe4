using System;
using AppKit;

namespace MacUIControls
{
	/// <summary>
	/// Fixed colours of the dialogs and headers; the values are those of the application's own
	/// colour constants, device RGB scaled from 0..255 to 0..1.
	/// </summary>
	public static class Constants
	{
		public static readonly NSColor JUICY_BLUE = NSColor.FromDeviceRgba((nfloat)0.0 / (nfloat)255, (nfloat)131 / (nfloat)255, (nfloat)219 / (nfloat)255, 1f);
		public static readonly NSColor DARK_GREY = NSColor.FromDeviceRgba((nfloat)34 / (nfloat)255, (nfloat)34 / (nfloat)255, (nfloat)34 / (nfloat)255, 1f);
		public static readonly NSColor LIGHT_GREY = NSColor.FromDeviceRgba((nfloat)68 / (nfloat)255, (nfloat)68 / (nfloat)255, (nfloat)68 / (nfloat)255, 1f);
		public static readonly NSColor MUTED_BLACK = NSColor.FromDeviceRgba((nfloat)3 / (nfloat)255d, (nfloat)3 / (nfloat)255d, (nfloat)3 / (nfloat)255d, 1f);
	}
}
