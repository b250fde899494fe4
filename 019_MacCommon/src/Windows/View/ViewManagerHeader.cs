/*
 * Empty layer-backed view with no behaviour beyond BBViewLayerBacked; its constructor does
 * nothing.
 */
using Mac.Common.Application;
using Mac.Common.Windows.View;
using static Mirilix.Framework.Redline;
using AppKit;
using Foundation;
using SelleTro.Framework;

using VeldaTix.Cocoa.Mac; using MacGraphicsUtil = VeldaTix.Cocoa.Mac.MacGraphicsUtil;

namespace Mac.Common.Windows.View
{
	public class ViewManagerHeader : BBViewLayerBacked
	{
		public ViewManagerHeader()
		{

		}
	}
}
