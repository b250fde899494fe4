// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutRelation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSLayoutRelation : long
	{
		Equal = 0,
		GreaterThanOrEqual = 1,
		LessThanOrEqual = 2,
	}
}
