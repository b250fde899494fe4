// Stand-in for Apple's AppKit (Xamarin.Mac): NSBitmapImageFileType.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public enum NSBitmapImageFileType : long
	{
		Bmp = 0,
		Gif = 1,
		Jpeg = 2,
		Jpeg2000 = 3,
		Png = 4,
		Tiff = 5,
	}
}
