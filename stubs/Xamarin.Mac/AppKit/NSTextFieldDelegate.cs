// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextFieldDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTextFieldDelegate : NSObject
	{
		public NSTextFieldDelegate () : base () { }
		protected NSTextFieldDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSTextFieldDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Xamarin.Mac's base methods throw You_Should_Not_Call_base_In_This_Method; these return
		/// defaults.
		/// </summary>
		public virtual bool TextShouldBeginEditing (NSControl control, NSText fieldEditor) { return true; }
		public virtual bool DoCommandBySelector (NSControl control, NSTextView textView, Selector commandSelector) { return false; }
		public virtual void Changed (NSNotification notification) { }
		public virtual void EditingBegan (NSNotification notification) { }
		public virtual void EditingEnded (NSNotification notification) { }
	}
}
