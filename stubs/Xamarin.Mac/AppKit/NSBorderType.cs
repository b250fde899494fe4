// Stand-in for Apple's AppKit (Xamarin.Mac): NSBorderType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBorderType : long
	{
		NoBorder = 0,
		LineBorder = 1,
	}
}
