// Stand-in for Apple's AppKit (Xamarin.Mac): NSCellImagePosition.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// These numbers differ from AppKit's, where ImageOnly is 1 and ImageLeft is 2.
	/// </summary>
	public enum NSCellImagePosition : long
	{
		NoImage = 0,
		Above = 1,
		Below = 2,
		ImageAbove = 3,
		ImageLeading = 4,
		ImageLeft = 5,
		ImageOnly = 6,
		ImageOverlaps = 7,
		ImageRight = 8,
		ImageTrailing = 9,
	}
}
