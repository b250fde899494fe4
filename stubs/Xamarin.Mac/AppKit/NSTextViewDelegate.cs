// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTextViewDelegate : NSObject, INSTextViewDelegate
	{
		public NSTextViewDelegate () : base () { }
		protected NSTextViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSTextViewDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Xamarin.Mac's base methods throw You_Should_Not_Call_base_In_This_Method; these return
		/// defaults.
		/// </summary>
		public virtual bool ShouldChangeTextInRange (NSTextView textView, NSRange affectedCharRange, string replacementString) { return true; }
		public virtual bool DoCommandBySelector (NSTextView textView, Selector commandSelector) { return false; }
		public virtual void TextDidChange (NSNotification notification) { }
		public virtual void TextDidEndEditing (NSNotification notification) { }
	}
}
