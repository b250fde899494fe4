// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageScale.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSImageScale : long
	{
		None = 0,
		ProportionallyDown = 1,
		ProportionallyUpOrDown = 2,
	}
}
