// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CALayerDelegate.
using Foundation;
using CoreGraphics;

namespace CoreAnimation
{
	public class CALayerDelegate : NSObject
	{
		public CALayerDelegate() { }

		[Export("actionForLayer:forKey:")]
		public virtual NSObject ActionForLayer(CALayer layer, string eventKey) => null;

		[Export("displayLayer:")]
		public virtual void DisplayLayer(CALayer layer) { }

		[Export("drawLayer:inContext:")]
		public virtual void DrawLayer(CALayer layer, CGContext context) { }

		[Export("layoutSublayersOfLayer:")]
		public virtual void LayoutSublayersOfLayer(CALayer layer) { }
	}
}
