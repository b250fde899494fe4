// Stand-in for Apple's AppKit (Xamarin.Mac): NSEventModifierMask.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlternateKeyMask = 2,
		CommandKeyMask = 4,
		ControlKeyMask = 8,
		ShiftKeyMask = 16,
	}
}
