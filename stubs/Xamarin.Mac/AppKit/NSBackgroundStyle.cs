// Stand-in for Apple's AppKit (Xamarin.Mac): NSBackgroundStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBackgroundStyle : long
	{
	}
}
