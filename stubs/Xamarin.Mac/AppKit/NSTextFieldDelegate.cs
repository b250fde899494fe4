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
	}
}
