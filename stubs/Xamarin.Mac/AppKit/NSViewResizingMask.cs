// Stand-in for Apple's AppKit (Xamarin.Mac): NSViewResizingMask.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSViewResizingMask : ulong
	{
		HeightSizable = 2,
		WidthSizable = 4,
	}
}
