// Stand-in for Apple's Foundation (Xamarin.Mac): NSAttributedString.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Foundation
{
	/// <summary>Text with attributes on ranges of it.</summary>
	public class NSAttributedString : NSObject
	{
		protected string m_value;
		protected readonly List<(NSRange range, NSDictionary attributes)> m_runs = new List<(NSRange, NSDictionary)> ();

		public NSAttributedString () : this (string.Empty) { }
		public NSAttributedString (string str) { m_value = str ?? string.Empty; }
		public NSAttributedString (string str, NSDictionary attributes) : this (str) { AddRun (new NSRange (0, m_value.Length), attributes); }
		public NSAttributedString (string str, NSStringAttributes attributes) : this (str, attributes?.Dictionary) { }
		public NSAttributedString (string str, NSFont font, NSColor foregroundColor) : this (str, new NSStringAttributes { Font = font, ForegroundColor = foregroundColor }) { }

		public NSAttributedString (NSAttributedString other) : this (other?.m_value)
		{
			if (other != null)
				m_runs.AddRange (other.m_runs);
		}

		public virtual string Value => m_value;
		public virtual nint Length => m_value.Length;

		protected void AddRun (NSRange range, NSDictionary attributes)
		{
			if (attributes != null && attributes.Count > 0 && range.Length > 0)
				m_runs.Add ((range, attributes));
		}

		/// <summary>The attributes at the location (later runs over earlier ones) and the range over which they hold.</summary>
		public virtual NSDictionary GetAttributes (nint location, out NSRange effectiveRange)
		{
			var result = new NSMutableDictionary ();
			nint start = 0, end = m_value.Length;
			foreach (var (r, a) in m_runs) {
				if (location >= r.Location && location < r.Location + r.Length) {
					foreach (var kv in a)
						result[kv.Key] = kv.Value;
					start = Math.Max (start, r.Location);
					end = Math.Min (end, r.Location + r.Length);
				} else if (r.Location > location)
					end = Math.Min (end, r.Location);
				else if (r.Location + r.Length <= location)
					start = Math.Max (start, r.Location + r.Length);
			}
			effectiveRange = new NSRange (start, end - start);
			return result;
		}

		/// <summary>
		/// Substring keeps only the text here and drops the runs' attributes. In Foundation, the
		/// substring carries the attributes of that range.
		/// </summary>
		public virtual NSAttributedString Substring (nint start, nint len) => new NSAttributedString (m_value.Substring ((int)start, (int)len));

		/// <summary>Its text measured run by run in the runs' fonts, as a plain string is (NSStringDrawing).</summary>
		public virtual CGSize Size => NSStringDrawing.Measure (Runs (this).Select (r => (m_value.Substring ((int)r.range.Location, (int)r.range.Length), new NSStringAttributes (r.attributes))));

		/// <summary>The string's ranges of like attributes, in order, with their attributes.</summary>
		protected static IEnumerable<(NSRange range, NSDictionary attributes)> Runs (NSAttributedString s)
		{
			for (nint at = 0; at < s.Length;) {
				var a = s.GetAttributes (at, out var r);
				yield return (r, a);
				at = r.Location + (nint)Math.Max ((long)r.Length, 1);
			}
		}

		// Drawing: nothing is drawn.
		public virtual CGRect BoundingRectWithSize (CGSize size, NSStringDrawingOptions options) => CGRect.Empty;
		public virtual void DrawString (CGPoint point) { }
		public virtual void DrawString (CGRect rect) { }
		public virtual void DrawString (CGRect rect, NSStringDrawingOptions options) { }
		public virtual void DrawInRect (CGRect rect) { }

		public override string ToString () => m_value;
	}
}
