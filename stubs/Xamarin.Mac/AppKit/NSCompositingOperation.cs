// Stand-in for Apple's AppKit (Xamarin.Mac): NSCompositingOperation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSCompositingOperation : long
	{
		Highlight = 0,
		SourceOver = 1,
	}
}
