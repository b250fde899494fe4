// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CAShapeLayer.
using CoreGraphics;

namespace CoreAnimation
{
	public class CAShapeLayer : CALayer
	{
		public CGPath Path { get; set; }

		public CGColor FillColor { get; set; }

		public CGColor StrokeColor { get; set; }

		public System.nfloat LineWidth { get; set; } = 1;
	}
}
