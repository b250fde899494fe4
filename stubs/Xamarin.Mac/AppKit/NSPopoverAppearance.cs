// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopoverAppearance.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSPopoverAppearance : long
	{
		Minimal = 0,
		HUD = 1,
	}
}
