// Stand-in for Apple's AppKit (Xamarin.Mac): NSScrollerKnobStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSScrollerKnobStyle : long
	{
		Default = 0,
	}
}
