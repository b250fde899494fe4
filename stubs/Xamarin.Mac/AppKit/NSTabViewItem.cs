// Stand-in for Apple's AppKit (Xamarin.Mac): NSTabViewItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTabViewItem : NSObject
	{
		public NSTabViewItem () : base () { }
		protected NSTabViewItem (NSObjectFlag t) : base (t) { }
		protected internal NSTabViewItem (IntPtr handle) : base (handle) { }
	}
}
