// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextStorage.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>The text of a text view; as AppKit's processEditing does once an edit has changed the characters, each edit
	/// then raises TextStorageWillProcessEditing and TextStorageDidProcessEditing.</summary>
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
