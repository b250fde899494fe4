// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringDrawing, AppKit's measuring and drawing of strings.
using System;
using System.Collections.Generic;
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
		public static CGSize StringSize (this NSString str, NSStringAttributes attributes) => Measure (new[] { (str?.ToString () ?? string.Empty, attributes) });

		/// <summary>Text in runs, each in its attributes' font: a line is as wide as its runs and as high as its tallest font,
		/// the text as wide as its widest line and as high as its lines; no text, no size.</summary>
		internal static CGSize Measure (IEnumerable<(string text, NSStringAttributes attributes)> runs)
		{
			nfloat width = 0, height = 0, lineWidth = 0, lineHeight = 0;
			bool any = false;
			foreach (var (text, attributes) in runs) {
				var font = attributes?.Font ?? NSFont.FromFontName ("Helvetica", 12);
				var lines = text.Split ('\n');
				for (int i = 0; i < lines.Length; i++) {
					if (i > 0) {
						width = (nfloat)Math.Max (width, lineWidth);
						height += lineHeight;
						lineWidth = lineHeight = 0;
					}
					lineWidth += font.WidthOf (lines[i]);
					lineHeight = (nfloat)Math.Max (lineHeight, font.LineHeight);
				}
				any |= text.Length > 0;
			}
			return any ? new CGSize (Math.Max (width, lineWidth), height + lineHeight) : CGSize.Empty;
		}
		public static CGRect BoundingRectWithSize (this NSString str, CGSize size, NSStringDrawingOptions options, NSDictionary attributes) => CGRect.Empty;
		public static void DrawString (this NSString str, CGPoint point, NSDictionary attributes) { }
		public static void DrawString (this NSString str, CGPoint point, NSStringAttributes attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSDictionary attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSStringAttributes attributes) { }
		public static void DrawString (this NSString str, CGRect rect, NSStringDrawingOptions options, NSDictionary attributes) { }
	}
}
