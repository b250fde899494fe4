// Stand-in for Apple's AppKit (Xamarin.Mac): NSBezelStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBezelStyle : long
	{
		RegularSquare = 0,
		Rounded = 1,
		SmallSquare = 2,
		Disclosure = 5,
	}
}
