/*
 * Gives a top-down NSView whose empty MouseDown override stops clicks there.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.Dock.Properties
{
	public class PanelView : NSView
	{
		public PanelView()
		{
		}

		public override bool IsFlipped{
			get{ return true;}
		}

		public override void MouseDown(NSEvent theEvent)
		{
		}
	}
}
