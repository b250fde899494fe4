// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageFrameStyle.
using System;

namespace AppKit
{
	public enum NSImageFrameStyle : long
	{
		None = 0,
		Photo = 1,
		GrayBezel = 2,
		Groove = 3,
		Button = 4,
	}
}
