// Stand-in for Apple's AppKit (Xamarin.Mac): NSScrollerStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSScrollerStyle : long
	{
		Legacy = 0,
		Overlay = 1,
	}
}
