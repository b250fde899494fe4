// Stand-in for Apple's AppKit (Xamarin.Mac): NSEventModifierMask.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>AppKit's bits, which the program's ModifierFlags and the shortcut files share.</summary>
	[Flags]
	public enum NSEventModifierMask : ulong
	{
		ShiftKeyMask = 1 << 17,
		ControlKeyMask = 1 << 18,
		AlternateKeyMask = 1 << 19,
		CommandKeyMask = 1 << 20,
		FunctionKeyMask = 1 << 23,
	}
}
