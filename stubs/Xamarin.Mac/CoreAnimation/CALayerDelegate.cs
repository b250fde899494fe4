// Stand-in for Apple's CoreAnimation (Xamarin.Mac): CALayerDelegate.
using Foundation;

namespace CoreAnimation
{
	public class CALayerDelegate : NSObject
	{
		public CALayerDelegate() { }

		[Export("actionForLayer:forKey:")]
		public virtual NSObject ActionForLayer(CALayer layer, string eventKey) => null;
	}
}
