/*
 * Dropdown button that shows each item as a menu item titled with its ToString text.
 */
using System;
using AppKit;

namespace Xamarin.Forms.Mac
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name.
	/// </summary>
	[Foundation.Register("BindableDropdownButtonDefault")]
	public class BindableDropdownButtonDefault : ABindableDropdownButton<object>
	{
		public BindableDropdownButtonDefault() : base()
		{
		}

		public BindableDropdownButtonDefault(IntPtr pIntPtr) : base(pIntPtr)
		{
		}

		public BindableDropdownButtonDefault(Foundation.NSCoder pCoder) : base(pCoder)
		{
		}

		protected override NSMenuItem CreateMenuItem(object pItem)
		{
			return new NSMenuItem(pItem.ToString());
		}
	}
}
