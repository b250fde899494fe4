// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlSize.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSControlSize : long
	{
		Small = 0,
	}
}
