// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewRowSizeStyle.
using System;

namespace AppKit
{
	public enum NSTableViewRowSizeStyle : long
	{
		Default = -1,
		Custom = 0,
		Small = 1,
		Medium = 2,
		Large = 3,
	}
}
