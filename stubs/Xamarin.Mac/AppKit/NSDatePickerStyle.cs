// Stand-in for Apple's AppKit (Xamarin.Mac): NSDatePickerStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSDatePickerStyle : long
	{
		TextFieldAndStepper = 0,
	}
}
