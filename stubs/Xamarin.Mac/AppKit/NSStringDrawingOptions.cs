// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringDrawingOptions.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSStringDrawingOptions : ulong
	{
		TruncatesLastVisibleLine = 2,
		UsesLineFragmentOrigin = 4,
	}
}
