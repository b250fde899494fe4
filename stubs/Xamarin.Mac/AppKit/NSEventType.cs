// Stand-in for Apple's AppKit (Xamarin.Mac): NSEventType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSEventType : long
	{
		LeftMouseDown = 1,
		LeftMouseUp = 2,
		RightMouseDown = 3,
		LeftMouseDragged = 6,
		MouseMoved = 5,
		KeyDown = 10,
		KeyUp = 11,
		FlagsChanged = 12,
		ScrollWheel = 22,
	}
}
