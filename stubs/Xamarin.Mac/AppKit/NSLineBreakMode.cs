// Stand-in for Apple's AppKit (Xamarin.Mac): NSLineBreakMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLineBreakMode : long
	{
		ByTruncatingMiddle = 0,
		ByWordWrapping = 1,
		CharWrapping = 2,
		TruncatingMiddle = 3,
		TruncatingTail = 4,
	}
}
