// Stand-in for Apple's Foundation (Xamarin.Mac): NSAttributedString.
using System;

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		public NSAttributedString () : this (string.Empty) { }
		public NSAttributedString (string str) { Value = str ?? string.Empty; }
		public NSAttributedString (string str, NSDictionary attributes) : this (str) { m_attributes = attributes; }

		readonly NSDictionary m_attributes;

		/// <summary>The attributes given for the whole string (an empty dictionary when none were).</summary>
		public NSDictionary GetAttributes (nint location, out NSRange effectiveRange)
		{
			effectiveRange = new NSRange (0, Value.Length);
			return m_attributes ?? new NSDictionary ();
		}

		/// <summary>No text is laid out or drawn here, so text takes no room.</summary>
		public CoreGraphics.CGRect BoundingRectWithSize (CoreGraphics.CGSize size, AppKit.NSStringDrawingOptions options) => CoreGraphics.CGRect.Empty;

		public void DrawString (CoreGraphics.CGRect rect, AppKit.NSStringDrawingOptions options) { }

		public virtual string Value { get; }
	}
}
