// Stand-in for SkiaSharp.Views.Mac: the conversions between SkiaSharp and Apple types.
using CoreGraphics;

namespace SkiaSharp.Views.Mac
{
	public static class Extensions
	{
		public static CGSize ToSize(this SKSize size) => new CGSize(size.Width, size.Height);

		public static CGImage ToCGImage(this SKImage image) => image == null ? null : new CGImage(image.Width, image.Height);
	}
}
