// Stand-in for Apple's AppKit (Xamarin.Mac): NSOpenSavePanelDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSOpenSavePanelDelegate : NSObject
	{
		public NSOpenSavePanelDelegate () : base () { }
		protected NSOpenSavePanelDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSOpenSavePanelDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// This stub returns the filename unchanged, while Xamarin.Mac's base delegate methods
		/// throw when called.
		/// </summary>
		public virtual string UserEnteredFilename (NSSavePanel panel, string filename, bool confirmed) => filename;
	}
}
