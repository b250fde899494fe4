// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageAlignment.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSImageAlignment : long
	{
		Center = 0,
	}
}
