// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextViewChangeText.
using Foundation;

namespace AppKit
{
	/// <summary>Asked whether the text in the ranges may be replaced by the strings.</summary>
	public delegate bool NSTextViewChangeText (NSTextView textView, NSValue[] affectedRanges, string[] replacementStrings);
}
