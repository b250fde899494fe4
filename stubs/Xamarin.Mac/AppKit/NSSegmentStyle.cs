// Stand-in for Apple's AppKit (Xamarin.Mac): NSSegmentStyle.
using System;

namespace AppKit
{
	public enum NSSegmentStyle : long
	{
		Automatic = 0,
		Rounded = 1,
		RoundRect = 3,
		TexturedSquare = 4,
		SmallSquare = 6,
	}
}
