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
	}
}
