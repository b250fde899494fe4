// Stand-in for Apple's AppKit (Xamarin.Mac): NSBoxType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBoxType : long
	{
		Secondary = 1,
		NSBoxSeparator = 2,
		NSBoxCustom = 4,
	}
}
