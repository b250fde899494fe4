// Stand-in for Apple's AppKit (Xamarin.Mac): NSLevelIndicatorStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLevelIndicatorStyle : long
	{
		ContinuousCapacity = 0,
	}
}
