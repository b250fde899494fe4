// Stand-in for Apple's AppKit (Xamarin.Mac): NSButtonType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSButtonType : long
	{
		MomentaryChange = 0,
		MomentaryPushIn = 1,
		Radio = 2,
		Switch = 3,
		Toggle = 4,
	}
}
