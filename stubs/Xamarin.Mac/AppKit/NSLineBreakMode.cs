// Stand-in for Apple's AppKit (Xamarin.Mac): NSLineBreakMode.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLineBreakMode : long
	{
		ByWordWrapping = 0,
		CharWrapping = 1,
		Clipping = 2,
		TruncatingTail = 4,
		TruncatingMiddle = 5,
		ByTruncatingMiddle = 5,
	}
}
