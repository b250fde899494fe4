// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbarSizeMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSToolbarSizeMode : long
	{
		Regular = 0,
	}
}
