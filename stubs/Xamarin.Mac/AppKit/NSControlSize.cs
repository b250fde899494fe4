// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlSize.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSControlSize : long
	{
		Regular = 0,
		Small = 1,
		Mini = 2,
	}
}
