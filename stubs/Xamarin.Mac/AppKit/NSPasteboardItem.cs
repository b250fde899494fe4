// Stand-in for Apple's AppKit (Xamarin.Mac): NSPasteboardItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPasteboardItem : NSObject
	{
		public NSPasteboardItem () : base () { }
		protected NSPasteboardItem (NSObjectFlag t) : base (t) { }
		protected internal NSPasteboardItem (IntPtr handle) : base (handle) { }
	}
}
