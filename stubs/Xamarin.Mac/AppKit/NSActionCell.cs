// Stand-in for Apple's AppKit (Xamarin.Mac): NSActionCell.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSActionCell : NSCell
	{
		public NSActionCell () : base () { }
		public NSActionCell (string aString) : base (aString) { }
		public NSActionCell (NSImage image) : base (image) { }
		public NSActionCell (NSCoder coder) : base (coder) { }
		protected NSActionCell (NSObjectFlag t) : base (t) { }
		protected internal NSActionCell (IntPtr handle) : base (handle) { }
	}
}
