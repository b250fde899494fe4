// Stand-in for Apple's AppKit (Xamarin.Mac): NSKey.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSKey : long
	{
		C = 0,
		Command = 1,
		F = 2,
		Function = 3,
		KeypadEnter = 4,
		M = 5,
	}
}
