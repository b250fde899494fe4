// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringAttributeKey.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>The keys of text attributes.</summary>
	public static class NSStringAttributeKey
	{
		/// <summary>
		/// Just eight keys here; AppKit defines many more, kerning and shadow among them.
		/// </summary>
		public static NSString Font { get; } = new NSString ("NSFont");
		public static NSString ForegroundColor { get; } = new NSString ("NSColor");
		public static NSString BackgroundColor { get; } = new NSString ("NSBackgroundColor");
		public static NSString ParagraphStyle { get; } = new NSString ("NSParagraphStyle");
		public static NSString UnderlineStyle { get; } = new NSString ("NSUnderline");
		public static NSString StrikethroughStyle { get; } = new NSString ("NSStrikethrough");
		public static NSString Superscript { get; } = new NSString ("NSSuperScript");
		public static NSString Link { get; } = new NSString ("NSLink");
	}
}
