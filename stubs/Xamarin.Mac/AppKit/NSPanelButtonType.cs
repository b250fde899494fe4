// Stand-in for Apple's AppKit (Xamarin.Mac): NSPanelButtonType.
using System;

namespace AppKit
{
	public enum NSPanelButtonType : long
	{
		Cancel = 0,
		Ok = 1,
	}
}
