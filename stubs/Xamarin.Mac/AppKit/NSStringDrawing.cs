// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringDrawing, AppKit's measuring and drawing of strings.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>No fonts are had here: a string's size is estimated from its font's glyph widths (NSFont.WidthOf), its
	/// widest line by its lines' height; nothing is drawn.</summary>
	public static class NSStringDrawing
	{
		/// <summary>In the attributes' font, else Helvetica 12 as AppKit draws a string with none.</summary>
		public static CGSize StringSize (this NSString str, NSDictionary attributes) => StringSize (str, new NSStringAttributes (attributes));
		public static CGSize StringSize (this NSString str, NSStringAttributes attributes)
		{
			var font = attributes?.Font ?? NSFont.FromFontName ("Helvetica", 12);
			var lines = (str?.ToString () ?? string.Empty).Split ('\n');
			return lines.Length == 1 && lines[0].Length == 0 ? CGSize.Empty : new CGSize (lines.Max (l => font.WidthOf (l)), lines.Length * font.LineHeight);
		}
		public static CGRect BoundingRectWithSize (this NSString str, CGSize size, NSStringDrawingOptions options, NSDictionary attributes) => CGRect.Empty;
		public static void DrawString (this NSString str, CGPoint point, NSDictionary attributes) { }
		public static void DrawString (this NSString str, CGPoint point, NSStringAttributes attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSDictionary attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSStringAttributes attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSStringDrawingOptions options, NSDictionary attributes) { }
	}
}
