// Stand-in for Apple's AppKit (Xamarin.Mac): NSTextViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTextViewDelegate : NSObject
	{
		public NSTextViewDelegate () : base () { }
		protected NSTextViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSTextViewDelegate (IntPtr handle) : base (handle) { }
	}
}
