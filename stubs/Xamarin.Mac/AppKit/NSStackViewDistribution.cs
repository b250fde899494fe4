// Stand-in for Apple's AppKit (Xamarin.Mac): NSStackViewDistribution.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSStackViewDistribution : long
	{
		EqualSpacing = 0,
		Fill = 1,
		GravityAreas = 2,
	}
}
