// Stand-in for Apple's AppKit (Xamarin.Mac): NSRectEdge.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSRectEdge : long
	{
		MaxXEdge = 0,
		MaxYEdge = 1,
		MinYEdge = 2,
	}
}
