// Stand-in for Apple's AppKit (Xamarin.Mac): NSFocusRingType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSFocusRingType : long
	{
		Default = 0,
		None = 1,
	}
}
