// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewGridStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSTableViewGridStyle : ulong
	{
		None = 0,
	}
}
