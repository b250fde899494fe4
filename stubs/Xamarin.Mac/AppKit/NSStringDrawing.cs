// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringDrawing, AppKit's measuring and drawing of strings.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>No fonts are had here: strings are not measured (their size is none) and nothing is drawn.</summary>
	public static class NSStringDrawing
	{
		public static CGSize StringSize (this NSString str, NSDictionary attributes) => CGSize.Empty;
		public static CGSize StringSize (this NSString str, NSStringAttributes attributes) => CGSize.Empty;
		public static CGRect BoundingRectWithSize (this NSString str, CGSize size, NSStringDrawingOptions options, NSDictionary attributes) => CGRect.Empty;
		public static void DrawString (this NSString str, CGPoint point, NSDictionary attributes) { }
		public static void DrawString (this NSString str, CGPoint point, NSStringAttributes attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSDictionary attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSStringAttributes attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSStringDrawingOptions options, NSDictionary attributes) { }
	}
}
