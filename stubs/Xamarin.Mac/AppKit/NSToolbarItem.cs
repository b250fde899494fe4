// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbarItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSToolbarItem : NSObject
	{
		public NSToolbarItem () : base () { }
		protected NSToolbarItem (NSObjectFlag t) : base (t) { }
		protected internal NSToolbarItem (IntPtr handle) : base (handle) { }
	}
}
