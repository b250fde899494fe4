/*
 * Font picker dropdown whose menu items show a rendered image of each font next to its title. It
 * also acts as a value converter between a font and its list entry.
 */
using System;
using System.Linq;
using Mirilix.Fonts;
using ElriLio.UIControls;
using Foundation;
using AppKit;
using CoreGraphics;
using Mac.Common.UI.DockTabs.Properties.Panels.Controls;
using Mac.Common.UI.Icons;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
	[Register("BBRenderedFontDropdown")]
	public class BBRenderedFontDropdown : ABBStyledDropdownButton<FontDropdownListItem>, IValueConverter
	{
		public BBRenderedFontDropdown() : base(new BBStyledDropdownCell())
		{
		}

		public BBRenderedFontDropdown(IntPtr pIntPtr) : base(pIntPtr)
		{
		}

		[Export("initWithCoder:")]
		public BBRenderedFontDropdown(NSCoder pCoder) : base(pCoder)
		{
		}

		protected override void HandleColorChanged(object sender, EventArgs e)
		{
			base.HandleColorChanged(sender, e);
			// Rebuilds the menu after a color change so the item images are fetched again; skipped
			// while no items exist.
			if (ItemsSource != null) ReloadItems(true);
		}


		protected override NSMenuItem CreateMenuItem(FontDropdownListItem pItem)
		{
			return new NSMenuItem() {
				Image = GetFontImage(pItem), 
				Title = pItem.Title
			};
		}

		private NSImage GetFontImage(FontDropdownListItem pListItem)
		{
			// Items without an image get a text-only menu entry.
			if (pListItem.DarkLightImage == null) return null;
			return pListItem.DarkLightImage.GetImage();
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			IFontItem pValue = value as IFontItem;
			if (pValue == null || ItemsSource == null) return null;
			// Picks the first entry whose family name matches exactly, case-sensitive, and returns
			// null when none match or no items are loaded.
			return ItemsSource.FirstOrDefault(fontListItem => fontListItem.FontItem.FamilyName.Equals(pValue.FamilyName));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			FontDropdownListItem pValue = value as FontDropdownListItem;
			return pValue?.FontItem;
		}
	}
}
