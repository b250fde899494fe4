// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSDraggingItem : NSObject
	{
		public NSDraggingItem () : base () { }
		protected NSDraggingItem (NSObjectFlag t) : base (t) { }
		protected internal NSDraggingItem (IntPtr handle) : base (handle) { }
	}
}
