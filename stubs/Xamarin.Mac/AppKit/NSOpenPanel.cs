// Stand-in for Apple's AppKit (Xamarin.Mac): NSOpenPanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSOpenPanel : NSSavePanel
	{
		public NSOpenPanel () : base () { }
		protected NSOpenPanel (NSObjectFlag t) : base (t) { }
		protected internal NSOpenPanel (IntPtr handle) : base (handle) { }
	}
}
