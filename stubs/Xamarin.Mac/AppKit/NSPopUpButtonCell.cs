// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopUpButtonCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPopUpButtonCell : NSButtonCell
	{
		public NSPopUpButtonCell () : base () { }
		protected NSPopUpButtonCell (NSObjectFlag t) : base (t) { }
		protected internal NSPopUpButtonCell (IntPtr handle) : base (handle) { }
	}
}
