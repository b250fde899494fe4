// Stand-in for Apple's AppKit (Xamarin.Mac): NSProgressIndicatorStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSProgressIndicatorStyle : long
	{
		Bar = 0,
		Spinning = 1,
	}
}
