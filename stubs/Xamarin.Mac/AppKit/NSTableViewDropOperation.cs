// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewDropOperation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTableViewDropOperation : long
	{
		Above = 0,
		On = 1,
	}
}
