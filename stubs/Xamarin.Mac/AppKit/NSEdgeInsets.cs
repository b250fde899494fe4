// Stand-in for Apple's AppKit (Xamarin.Mac): NSEdgeInsets.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public struct NSEdgeInsets
	{
	}
}
