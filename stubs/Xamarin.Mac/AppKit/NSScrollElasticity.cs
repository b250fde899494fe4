// Stand-in for Apple's AppKit (Xamarin.Mac): NSScrollElasticity.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSScrollElasticity : long
	{
		None = 0,
		Automatic = 1,
	}
}
