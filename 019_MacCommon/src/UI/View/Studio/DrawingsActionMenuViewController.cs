/*
 * Action menu controller whose items appear as bordered, styled buttons with the icon to the left
 * of a centered title.
 */
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreGraphics;
using Foundation;
using System;
using System.Drawing;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
	[Register("DrawingsActionMenuViewController")]
	public class DrawingsActionMenuViewController : ActionMenuViewController
	{
		public DrawingsActionMenuViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DrawingsActionMenuViewController(NSCoder coder) : base(coder)
		{
		}

		public DrawingsActionMenuViewController()
		{
		}

		/// <summary>
		/// Each menu item gets a button whose title, image and tooltip follow the item's Text, Icon
		/// and ToolTip one-way, through converters inherited from the base class. A null item
		/// yields an unbound, empty button.
		/// </summary>
		protected override NSButton CreateButton(IMenuItemViewModel vm)
		{
			var button = new BBStyledButton();
			button.ImageScaling = NSImageScale.None;
			button.ImagePosition = NSCellImagePosition.ImageLeft;
			button.Alignment = NSTextAlignment.Center;
			button.ImageHugsTitle = true;
			button.Bordered = true;

			if (vm != null)
			{
				button.SetOneWayBinding("Title", "Text", vm, _nullValueConverter);
				button.SetOneWayBinding("Image", "Icon", vm, _imageConverter);
				button.SetOneWayBinding("ToolTip", "ToolTip", vm, _nullValueConverter);
			}

			return button;
		}
	}
}
