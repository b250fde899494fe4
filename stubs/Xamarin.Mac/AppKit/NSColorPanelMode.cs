// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorPanelMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSColorPanelMode : long
	{
		ColorList = 0,
	}
}
