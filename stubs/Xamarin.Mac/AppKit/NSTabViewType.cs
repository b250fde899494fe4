// Stand-in for Apple's AppKit (Xamarin.Mac): NSTabViewType.
using System;

namespace AppKit
{
	public enum NSTabViewType : ulong
	{
		TopTabsBezelBorder = 0,
		NoTabsBezelBorder = 4,
		NoTabsLineBorder = 5,
		NoTabsNoBorder = 6,
	}
}
