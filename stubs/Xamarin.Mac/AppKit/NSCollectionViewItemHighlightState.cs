// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionViewItemHighlightState.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSCollectionViewItemHighlightState : long
	{
		None = 0,
		ForSelection = 1,
		ForDeselection = 2,
		AsDropTarget = 3,
	}
}
