// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextStorage.
using System;
using Foundation;

namespace AppKit
{
	/// <summary>The text of a text view; each edit raises TextStorageWillProcessEditing before and TextStorageDidProcessEditing after.</summary>
	public class NSTextStorage : NSMutableAttributedString
	{
		public NSTextStorage () { }

		public event EventHandler TextStorageWillProcessEditing;
		public event EventHandler TextStorageDidProcessEditing;

		protected override void Edit (Action change)
		{
			TextStorageWillProcessEditing?.Invoke (this, EventArgs.Empty);
			change ();
			TextStorageDidProcessEditing?.Invoke (this, EventArgs.Empty);
		}
	}
}
