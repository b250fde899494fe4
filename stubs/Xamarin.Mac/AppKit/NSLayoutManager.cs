// Stand-in for Apple's AppKit (Xamarin.Mac): NSLayoutManager.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	/// <summary>No glyphs are laid out here: every character is a glyph and the text takes no measured room.</summary>
	public class NSLayoutManager : NSObject
	{
		public NSLayoutManager () { }

		public virtual NSTextStorage TextStorage { get; set; }

		public virtual void EnsureLayoutForTextContainer (NSTextContainer container) { }

		public virtual NSRange GetGlyphRange (NSTextContainer container)
		{
			return new NSRange (0, container?.TextView?.Value.Length ?? TextStorage?.Value.Length ?? 0);
		}

		public virtual CGRect GetUsedRectForTextContainer (NSTextContainer container) => CGRect.Empty;
	}
}
