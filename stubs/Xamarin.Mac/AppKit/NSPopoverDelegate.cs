// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopoverDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPopoverDelegate : NSObject
	{
		public NSPopoverDelegate () : base () { }
		protected NSPopoverDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSPopoverDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// The stub always allows closing, while Xamarin.Mac's base methods throw when called.
		/// </summary>
		public virtual bool ShouldClose (NSPopover popover) => true;
		public virtual void WillShow (NSNotification notification) { }
		public virtual void DidShow (NSNotification notification) { }
		public virtual void WillClose (NSNotification notification) { }
		public virtual void DidClose (NSNotification notification) { }
	}
}
