// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextAlignment.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTextAlignment : long
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Justified = 3,
		Natural = 4,
	}
}
