// Stand-in for Apple's AppKit (Xamarin.Mac): NSWorkspaceLaunchOptions.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSWorkspaceLaunchOptions : ulong
	{
		NewInstance = 2,
	}
}
