// Stand-in for Apple's AppKit (Xamarin.Mac): NSFunctionKey.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSFunctionKey : long
	{
		Delete = 0xF728,
		DownArrow = 0xF701,
		End = 0xF72B,
		F5 = 0xF708,
		Home = 0xF729,
		LeftArrow = 0xF702,
		PageDown = 0xF72D,
		PageUp = 0xF72C,
		RightArrow = 0xF703,
		UpArrow = 0xF700,
	}
}
