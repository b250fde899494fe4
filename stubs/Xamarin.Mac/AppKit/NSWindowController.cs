// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowController.
using System;
using Foundation;

namespace AppKit
{
	public class NSWindowController : NSResponder
	{
		public NSWindowController () { }
		public NSWindowController (NSWindow window) { Window = window; }
		protected NSWindowController (NSObjectFlag t) : base (t) { }
		protected internal NSWindowController (IntPtr handle) : base (handle) { }

		public virtual NSWindow Window { get; set; }
	}
}
