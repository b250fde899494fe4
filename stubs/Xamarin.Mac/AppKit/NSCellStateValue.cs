// Stand-in for Apple's AppKit (Xamarin.Mac): NSCellStateValue.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSCellStateValue : long
	{
		Mixed = -1,
		Off = 0,
		On = 1,
	}
}
