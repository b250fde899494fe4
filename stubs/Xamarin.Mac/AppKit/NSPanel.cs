// Stand-in for Apple's AppKit (Xamarin.Mac): NSPanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPanel : NSWindow
	{
		public NSPanel () : base () { }
		public NSPanel (NSCoder coder) : base (coder) { }
		protected NSPanel (NSObjectFlag t) : base (t) { }
		protected internal NSPanel (IntPtr handle) : base (handle) { }
		public NSPanel (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base (contentRect, aStyle, bufferingType, deferCreation) { }

	}
}
