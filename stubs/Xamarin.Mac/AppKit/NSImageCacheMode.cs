// Stand-in for Apple's AppKit (Xamarin.Mac): NSImageCacheMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSImageCacheMode : long
	{
		Never = 0,
	}
}
