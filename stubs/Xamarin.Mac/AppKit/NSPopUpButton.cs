// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopUpButton.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPopUpButton : NSButton
	{
		public NSPopUpButton () : base () { }
		protected NSPopUpButton (NSObjectFlag t) : base (t) { }
		protected internal NSPopUpButton (IntPtr handle) : base (handle) { }
	}
}
