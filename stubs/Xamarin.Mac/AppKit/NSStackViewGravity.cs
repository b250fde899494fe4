// Stand-in for Apple's AppKit (Xamarin.Mac): NSStackViewGravity.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSStackViewGravity : long
	{
		Center = 0,
		Leading = 1,
		Trailing = 2,
	}
}
