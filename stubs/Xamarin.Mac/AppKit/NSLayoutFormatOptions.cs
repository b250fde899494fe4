// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutFormatOptions.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	[Flags]
	public enum NSLayoutFormatOptions : ulong
	{
		None = 0,
		AlignAllBottom = 4,
		AlignAllCenterY = 8,
		AlignAllLeading = 16,
		AlignAllTop = 32,
		/// <summary>
		/// The bit values here differ from AppKit's, where DirectionLeadingToTrailing is 0.
		/// </summary>
		DirectionLeadingToTrailing = 64,
		AlignAllTrailing = 128,
	}
}
