// Stand-in for Apple's AppKit (Xamarin.Mac): NSAlertButtonReturn.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSAlertButtonReturn : long
	{
		First = 1000,
		Second = 1001,
		Third = 1002,
	}
}
