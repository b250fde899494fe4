// Stand-in for Apple's AppKit (Xamarin.Mac): NSUnderlineStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSUnderlineStyle : long
	{
		None = 0,
		Single = 1,
	}
}
