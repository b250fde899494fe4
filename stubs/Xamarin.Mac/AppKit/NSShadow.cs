// Stand-in for Apple's AppKit (Xamarin.Mac): NSShadow.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSShadow : NSObject
	{
		public NSShadow () : base () { }
		protected NSShadow (NSObjectFlag t) : base (t) { }
		protected internal NSShadow (IntPtr handle) : base (handle) { }
	}
}
