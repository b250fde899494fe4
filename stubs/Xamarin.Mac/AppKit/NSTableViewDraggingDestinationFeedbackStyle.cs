// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewDraggingDestinationFeedbackStyle.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSTableViewDraggingDestinationFeedbackStyle : long
	{
		None = 0,
		SourceList = 1,
	}
}
