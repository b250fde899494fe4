/*
 * Menu window controller for button bar drop-downs, adding nothing of its own.
 */
using Foundation;
using AppKit;

using Mac.Common.GUI.Menus;

namespace Mac.Common.GUI.Toolbars
{
	public class ButtonBarDropDown : MenuWindowController
	{
		public ButtonBarDropDown():base()
		{
		}
	}
}
