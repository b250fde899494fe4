/*
 * A dock root built with a null base argument and a panel position supplied by the caller.
 */
using AppKit;
using CoreGraphics;
using Mac.Common.Dock;
using Mac.Common.Dock.Slider;
using Foundation;
namespace Mac.Common
{
	public class DockRootDetached : DockRoot
	
	{
		public DockRootDetached(DockPanelContainer.DockPanelPositionType pPosition) : base(null)
		{
			Position = pPosition;
		}
	}
}
