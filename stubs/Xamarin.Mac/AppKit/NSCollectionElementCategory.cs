// Stand-in for Apple's AppKit (Xamarin.Mac): NSCollectionElementCategory.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSCollectionElementCategory : long
	{
		Item = 0,
	}
}
