// Stand-in for Apple's AppKit (Xamarin.Mac): NSUserInterfaceLayoutOrientation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSUserInterfaceLayoutOrientation : long
	{
		Horizontal = 0,
		Vertical = 1,
	}
}
