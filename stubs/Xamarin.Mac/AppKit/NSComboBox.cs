// Stand-in for Apple's AppKit (Xamarin.Mac): NSComboBox.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSComboBox : NSTextField
	{
		public NSComboBox () : base () { }
		protected NSComboBox (NSObjectFlag t) : base (t) { }
		protected internal NSComboBox (IntPtr handle) : base (handle) { }
	}
}
