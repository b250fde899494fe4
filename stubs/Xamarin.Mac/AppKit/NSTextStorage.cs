// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextStorage.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>The text of a text view; once an edit is made it raises TextStorageWillProcessEditing, then (its attributes
	/// fixed) TextStorageDidProcessEditing, as AppKit's processEditing does.</summary>
	public class NSTextStorage : NSMutableAttributedString
	{
		public NSTextStorage () { }

		public event EventHandler TextStorageWillProcessEditing;
		public event EventHandler TextStorageDidProcessEditing;

		protected override void Edit (Action change)
		{
			change ();
			TextStorageWillProcessEditing?.Invoke (this, EventArgs.Empty);
			TextStorageDidProcessEditing?.Invoke (this, EventArgs.Empty);
		}
	}
}
