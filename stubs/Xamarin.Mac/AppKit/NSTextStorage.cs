// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextStorage.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	/// <summary>The text of a text view with the attributes set on its ranges; each edit raises TextStorageWillProcessEditing first.</summary>
	public class NSTextStorage : NSObject
	{
		readonly List<(NSRange range, NSDictionary attributes)> m_attributes = new List<(NSRange, NSDictionary)> ();
		string m_value = string.Empty;

		public NSTextStorage () { }

		public event EventHandler TextStorageWillProcessEditing;
		public event EventHandler TextStorageDidProcessEditing;

		public virtual string Value => m_value;
		public virtual nint Length => m_value.Length;

		void Edit (Action change)
		{
			TextStorageWillProcessEditing?.Invoke (this, EventArgs.Empty);
			change ();
			TextStorageDidProcessEditing?.Invoke (this, EventArgs.Empty);
		}

		internal void SetValueQuietly (string value) { m_value = value ?? string.Empty; m_attributes.Clear (); }

		public virtual void SetString (NSAttributedString attrString) => Edit (() => SetValueQuietly (attrString?.Value));
		public virtual void Append (NSAttributedString attrString) => Edit (() => m_value += attrString?.Value ?? string.Empty);
		public virtual void AddAttributes (NSDictionary attrs, NSRange range) => Edit (() => m_attributes.Add ((range, attrs)));
		public virtual void AddAttributes (NSStringAttributes attrs, NSRange range) => AddAttributes (attrs?.Dictionary, range);
	}
}
