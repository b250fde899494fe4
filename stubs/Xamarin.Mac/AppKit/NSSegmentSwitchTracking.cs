// Stand-in for Apple's AppKit (Xamarin.Mac): NSSegmentSwitchTracking.
using System;

namespace AppKit
{
	public enum NSSegmentSwitchTracking : ulong
	{
		SelectOne = 0,
	}
}
