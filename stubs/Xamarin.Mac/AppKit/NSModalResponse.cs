// Stand-in for Apple's AppKit (Xamarin.Mac): NSModalResponse.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSModalResponse : long
	{
		Cancel = 0,
		OK = 1,
		Stop = -1000,
		Abort = -1001,
		Continue = -1002,
	}
}
