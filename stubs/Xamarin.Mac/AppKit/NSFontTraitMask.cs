// Stand-in for Apple's AppKit (Xamarin.Mac): NSFontTraitMask.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSFontTraitMask : ulong
	{
		Bold = 2,
		Italic = 4,
		Unbold = 8,
		Unitalic = 16,
	}
}
