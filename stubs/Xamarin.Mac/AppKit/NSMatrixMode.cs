// Stand-in for Apple's AppKit (Xamarin.Mac): NSMatrixMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSMatrixMode : long
	{
		Radio = 0,
		Highlight = 1,
		List = 2,
		Tracking = 3,
	}
}
