// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewColumnAutoresizingStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTableViewColumnAutoresizingStyle : long
	{
		None = 0,
		Uniform = 1,
	}
}
