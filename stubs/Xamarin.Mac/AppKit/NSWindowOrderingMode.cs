// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowOrderingMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSWindowOrderingMode : long
	{
		Above = 0,
		Below = 1,
		Out = 2,
	}
}
