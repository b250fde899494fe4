// Stand-in for Apple's AppKit (Xamarin.Mac): NSSplitViewDividerStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSSplitViewDividerStyle : long
	{
		Thin = 2,
	}
}
