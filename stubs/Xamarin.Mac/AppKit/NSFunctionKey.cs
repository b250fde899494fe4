// Stand-in for Apple's AppKit (Xamarin.Mac): NSFunctionKey.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSFunctionKey : long
	{
		Delete = 63232,
		DownArrow = 63233,
		End = 63234,
		F5 = 63235,
		Home = 63236,
		LeftArrow = 63237,
		PageDown = 63238,
		PageUp = 63239,
		RightArrow = 63240,
		UpArrow = 63241,
	}
}
