// Stand-in for Apple's AppKit (Xamarin.Mac): NSStackViewGravity.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSStackViewGravity : long
	{
		Top = 1,
		Leading = 1,
		Center = 2,
		Bottom = 3,
		Trailing = 3,
	}
}
