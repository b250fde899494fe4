// Stand-in for Apple's AppKit (Xamarin.Mac): NSSavePanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSSavePanel : NSPanel
	{
		public NSSavePanel () : base () { }
		protected NSSavePanel (NSObjectFlag t) : base (t) { }
		protected internal NSSavePanel (IntPtr handle) : base (handle) { }
	}
}
