// Stand-in for Apple's AppKit (Xamarin.Mac): NSUserInterfaceLayoutDirection.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSUserInterfaceLayoutDirection : long
	{
		RightToLeft = 0,
	}
}
