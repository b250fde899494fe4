// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindowDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSWindowDelegate : NSObject
	{
		public NSWindowDelegate () : base () { }
		protected NSWindowDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSWindowDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Xamarin.Mac's base methods throw You_Should_Not_Call_base_In_This_Method instead.
		/// </summary>
		public virtual bool WindowShouldClose (NSObject sender) { return true; }
		public virtual void WillClose (NSNotification notification) { }
		public virtual void DidBecomeKey (NSNotification notification) { }
	}
}
