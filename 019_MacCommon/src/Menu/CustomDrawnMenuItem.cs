/*
 * Builds a native menu item with empty title whose appearance comes from a supplied view.
 */
using System;
using Foundation;
using AppKit;

namespace Mac.Common.Menu
{
	public class CustomDrawnMenuItem : NativeMenuItem
	{
		public CustomDrawnMenuItem(NSView pView, EventHandler pAction) : base(string.Empty, string.Empty, null, pAction)
		{
			Item.View = pView;

		}
	}
}
