// Stand-in for Apple's AppKit (Xamarin.Mac): NSDragOperation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSDragOperation : ulong
	{
		None = 0,
		Copy = 4,
		Move = 8,
	}
}
