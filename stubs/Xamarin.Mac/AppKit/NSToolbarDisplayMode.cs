// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbarDisplayMode.
using System;

namespace AppKit
{
	public enum NSToolbarDisplayMode : ulong
	{
		Default = 0,
		Icon = 2,
		Label = 3,
	}
}
