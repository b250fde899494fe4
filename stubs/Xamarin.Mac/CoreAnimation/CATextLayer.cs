// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CATextLayer.
using CoreGraphics;

namespace CoreAnimation
{
	public class CATextLayer : CALayer
	{
		public string String { get; set; }

		public System.nfloat FontSize { get; set; } = 36;

		public CGColor ForegroundColor { get; set; }

		public bool Wrapped { get; set; }
	}
}
