// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTextView : NSText
	{
		public NSTextView () : base () { }
		protected NSTextView (NSObjectFlag t) : base (t) { }
		protected internal NSTextView (IntPtr handle) : base (handle) { }
	}
}
