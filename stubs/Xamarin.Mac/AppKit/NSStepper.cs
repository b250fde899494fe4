// Stand-in for Apple's AppKit (Xamarin.Mac): NSStepper.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSStepper : NSControl
	{
		public NSStepper () : base () { }
		protected NSStepper (NSObjectFlag t) : base (t) { }
		protected internal NSStepper (IntPtr handle) : base (handle) { }
	}
}
