// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextFieldBezelStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTextFieldBezelStyle : long
	{
		Rounded = 0,
		Square = 1,
	}
}
