// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorPanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSColorPanel : NSPanel
	{
		public NSColorPanel () : base () { }
		protected NSColorPanel (NSObjectFlag t) : base (t) { }
		protected internal NSColorPanel (IntPtr handle) : base (handle) { }
	}
}
