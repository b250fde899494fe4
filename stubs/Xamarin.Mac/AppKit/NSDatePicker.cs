// Stand-in for Apple's AppKit (Xamarin.Mac): NSDatePicker.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSDatePicker : NSControl
	{
		public NSDatePicker () : base () { }
		protected NSDatePicker (NSObjectFlag t) : base (t) { }
		protected internal NSDatePicker (IntPtr handle) : base (handle) { }
	}
}
