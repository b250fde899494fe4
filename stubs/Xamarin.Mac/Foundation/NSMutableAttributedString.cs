// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableAttributedString.
using System;
using AppKit;

namespace Foundation
{
	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString () { }
		public NSMutableAttributedString (string str) : base (str) { }
		public NSMutableAttributedString (string str, NSDictionary attributes) : base (str, attributes) { }
		public NSMutableAttributedString (string str, NSStringAttributes attributes) : base (str, attributes) { }
		public NSMutableAttributedString (NSAttributedString other) : base (other) { }

		/// <summary>Runs before and after each change (a text storage tells of its edits here).</summary>
		protected virtual void Edit (Action change) => change ();

		public virtual void Append (NSAttributedString attrString)
		{
			if (attrString == null)
				return;
			Edit (() => {
				nint offset = m_value.Length;
				m_value += attrString.Value;
				foreach (var run in Runs (attrString))
					AddRun (new NSRange (run.range.Location + offset, run.range.Length), run.attributes);
			});
		}

		public virtual void AddAttribute (NSString attributeName, NSObject value, NSRange range) => AddAttributes (new NSDictionary (attributeName, value), range);
		public virtual void AddAttributes (NSDictionary attrs, NSRange range) => Edit (() => AddRun (range, attrs));
		public virtual void AddAttributes (NSStringAttributes attrs, NSRange range) => AddAttributes (attrs?.Dictionary, range);

		public virtual void SetAttributes (NSDictionary attrs, NSRange range)
		{
			Edit (() => {
				m_runs.RemoveAll (r => r.range.Location >= range.Location && r.range.Location + r.range.Length <= range.Location + range.Length);
				AddRun (range, attrs);
			});
		}

		public virtual void SetString (NSAttributedString attrString)
		{
			Edit (() => {
				m_value = attrString?.Value ?? string.Empty;
				m_runs.Clear ();
			});
			if (attrString != null)
				foreach (var run in Runs (attrString))
					AddRun (run.range, run.attributes);
		}

		public virtual void Replace (NSRange range, string newValue)
		{
			// Only the text changes here, and the attribute runs keep their old ranges, whereas
			// Foundation shifts them and gives the new text the attributes of the first replaced
			// character.
			Edit (() => m_value = m_value.Substring (0, (int)range.Location) + (newValue ?? string.Empty) + m_value.Substring ((int)(range.Location + range.Length)));
		}

		public virtual void BeginEditing () { }
		public virtual void EndEditing () { }
	}
}
