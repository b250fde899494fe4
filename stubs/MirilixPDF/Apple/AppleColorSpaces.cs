// Stand-in for the PDF engine's Apple back end: colour spaces that give their CoreGraphics colour space.
using CoreGraphics;
using Mirilix.PDF.PDFGraphics.ColorSpace;

namespace Mirilix.Apple.PDF
{
	public interface IAppleColorSpace
	{
		CGColorSpace GetCGColorSpace ();
	}

	public class AppleDeviceRGB : DeviceRGB, IAppleColorSpace
	{
		public CGColorSpace GetCGColorSpace () => CGColorSpace.CreateDeviceRGB ();
	}
}
