// Stand-in for Apple's AppKit (Xamarin.Mac): NSStringAttributes.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Typed access to a dictionary of text attributes, keyed as NSStringAttributeKey names them.</summary>
	public class NSStringAttributes
	{
		public NSStringAttributes () { Dictionary = new NSMutableDictionary (); }
		public NSStringAttributes (NSDictionary dictionary) { Dictionary = new NSMutableDictionary (dictionary ?? new NSDictionary ()); }

		public NSMutableDictionary Dictionary { get; }

		T Get<T> (NSString key) where T : NSObject => Dictionary.ContainsKey (key) ? Dictionary[key] as T : null;

		void Set (NSString key, NSObject value)
		{
			if (value == null)
				Dictionary.Remove (key);
			else
				Dictionary[key] = value;
		}

		/// <summary>
		/// Typed access covers only font, colors, paragraph style and link here; AppKit's also
		/// types underline, strikethrough, kerning and more.
		/// </summary>
		public NSFont Font { get { return Get<NSFont> (NSStringAttributeKey.Font); } set { Set (NSStringAttributeKey.Font, value); } }
		public NSColor ForegroundColor { get { return Get<NSColor> (NSStringAttributeKey.ForegroundColor); } set { Set (NSStringAttributeKey.ForegroundColor, value); } }
		public NSColor BackgroundColor { get { return Get<NSColor> (NSStringAttributeKey.BackgroundColor); } set { Set (NSStringAttributeKey.BackgroundColor, value); } }
		public NSParagraphStyle ParagraphStyle { get { return Get<NSParagraphStyle> (NSStringAttributeKey.ParagraphStyle); } set { Set (NSStringAttributeKey.ParagraphStyle, value); } }
		public NSUrl Link { get { return Get<NSUrl> (NSStringAttributeKey.Link); } set { Set (NSStringAttributeKey.Link, value); } }
	}
}
