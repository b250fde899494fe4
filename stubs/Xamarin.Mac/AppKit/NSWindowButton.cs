// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowButton.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSWindowButton : long
	{
		CloseButton = 0,
		MiniaturizeButton = 1,
		ZoomButton = 2,
	}
}
