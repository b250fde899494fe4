// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingSession.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSDraggingSession : NSObject
	{
		public NSDraggingSession () : base () { }
		protected NSDraggingSession (NSObjectFlag t) : base (t) { }
		protected internal NSDraggingSession (IntPtr handle) : base (handle) { }
	}
}
