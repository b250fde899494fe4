// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowTitleVisibility.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSWindowTitleVisibility : long
	{
		Hidden = 0,
	}
}
