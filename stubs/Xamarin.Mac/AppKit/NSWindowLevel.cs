// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowLevel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSWindowLevel : long
	{
		Floating = 0,
	}
}
