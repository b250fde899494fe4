/*
 * Layer delegate that turns off Core Animation's implicit actions unless RespondsToActions is
 * true; returning NSNull from ActionForLayer means the layer runs no animation.
 */
using CoreAnimation;
using Foundation;

namespace ElriLio.UIControls
{
	public class BBStyledCALayerDelegate : CALayerDelegate
	{
		public BBStyledCALayerDelegate(bool pRespondsToActions = false)
		{
			RespondsToActions = pRespondsToActions;
		}

		public bool RespondsToActions { get; set; }

		public override NSObject ActionForLayer(CALayer layer, string eventKey)
		{
			if (RespondsToActions)
			{
				return base.ActionForLayer(layer, eventKey);
			}

			return NSNull.Null;
		}
	}
}
