// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSWindowStyle : ulong
	{
		Borderless = 0,
		Miniaturizable = 4,
		Resizable = 8,
		Titled = 16,
		FullScreenWindow = 1 << 14,
	}
}
