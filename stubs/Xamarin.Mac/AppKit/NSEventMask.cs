// Stand-in for Apple's AppKit (Xamarin.Mac): NSEventMask.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSEventMask : ulong
	{
		KeyDown = 1 << 10,
	}
}
