/*
 * Dropdown that lists line styles, with a preview image on each menu item; the menu is reloaded
 * when the colors change.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using CoreGraphics;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.Icons;

namespace Mac.Common
{
	public class LineStyleDropdownButton : ABBStyledDropdownButton<LineStyleDropdownItem>
	{

		public LineStyleDropdownButton() : base(new LineStyleDropdownButtonCell())
		{
			
		}

		bool UseDarkImages()
		{
			return !DefaultColors.Singleton.IsDark;
		}	
		
		protected override void HandleColorChanged(object sender, EventArgs e)
		{
			base.HandleColorChanged(sender, e);
			if (ItemsSource != null)
			{
				ReloadItems(true);
			}
		}

		protected override NSMenuItem CreateMenuItem(LineStyleDropdownItem pItem)
		{
			NSImage image = pItem.Preview.GetImage();
			NSMenuItem item = new NSMenuItem();
			// Falls back to the description only when the name is null; an empty name is kept.
			item.Title = pItem.Name ?? pItem.Description;

			// A null preview image leaves the item text-only.
			if (image != null) item.Image = image;
			return item;
		}
	}
}
