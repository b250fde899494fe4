// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlTint.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSControlTint : long
	{
		Blue = 0,
	}
}
