// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutConstraintOrientation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLayoutConstraintOrientation : long
	{
		Horizontal = 0,
		Vertical = 1,
	}
}
