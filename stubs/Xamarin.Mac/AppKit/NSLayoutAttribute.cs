// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutAttribute.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>
	/// The values differ from AppKit's, where NoAttribute is 0.
	/// </summary>
	public enum NSLayoutAttribute : long
	{
		Left = 0,
		NoAttribute = 1,
		Baseline = 2,
		Bottom = 3,
		CenterX = 4,
		CenterY = 5,
		Height = 6,
		Leading = 7,
		Right = 8,
		Top = 9,
		Trailing = 10,
		Width = 11,
	}
}
