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
		SupplementaryView = 1,
		DecorationView = 2,
		InterItemGap = 3,
	}
}
