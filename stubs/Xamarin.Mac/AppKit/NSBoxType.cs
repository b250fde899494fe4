// Stand-in for Apple's AppKit (Xamarin.Mac): NSBoxType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBoxType : long
	{
		NSBoxPrimary = 0,
		Secondary = 1,
		NSBoxSeparator = 2,
		NSBoxCustom = 4,
	}
}
