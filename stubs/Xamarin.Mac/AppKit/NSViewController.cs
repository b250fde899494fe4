// Stand-in for Apple's AppKit (Xamarin.Mac): NSViewController.
using System;
using Foundation;

namespace AppKit
{
	public class NSViewController : NSResponder
	{
		public NSViewController () { }
		public NSViewController (NSCoder coder) { }
		protected NSViewController (NSObjectFlag t) : base (t) { }
		protected internal NSViewController (IntPtr handle) : base (handle) { }

		public virtual NSView View { get; set; }
	}
}
