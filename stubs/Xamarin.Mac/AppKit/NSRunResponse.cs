// Stand-in for Apple's AppKit (Xamarin.Mac): NSRunResponse.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSRunResponse : long
	{
	}
}
