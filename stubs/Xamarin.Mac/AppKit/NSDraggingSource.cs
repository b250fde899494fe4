// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSDraggingSource : NSObject
	{
		public NSDraggingSource () : base () { }
		protected NSDraggingSource (NSObjectFlag t) : base (t) { }
		protected internal NSDraggingSource (IntPtr handle) : base (handle) { }

		public virtual NSDragOperation DraggingSourceOperationMaskForLocal (bool flag) => NSDragOperation.None;
	}
}
