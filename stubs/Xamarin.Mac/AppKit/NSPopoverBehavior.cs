// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopoverBehavior.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSPopoverBehavior : long
	{
		ApplicationDefined = 0,
		Transient = 1,
		Semitransient = 2,
	}
}
