// Stand-in for Apple's AppKit (Xamarin.Mac): NSAlertStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSAlertStyle : long
	{
		Critical = 0,
		Informational = 1,
		Warning = 2,
	}
}
