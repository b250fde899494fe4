// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintOperation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No printer is had here: an operation keeps its view, print info and panel, and running it prints nothing (false).</summary>
	public class NSPrintOperation : NSObject
	{
		public NSPrintOperation () : base () { }
		protected NSPrintOperation (NSObjectFlag t) : base (t) { }
		protected internal NSPrintOperation (IntPtr handle) : base (handle) { }

		public static NSPrintOperation CurrentOperation { get; private set; }

		public static NSPrintOperation FromView (NSView view) => FromView (view, new NSPrintInfo ());

		public static NSPrintOperation FromView (NSView view, NSPrintInfo printInfo) => new NSPrintOperation { View = view, PrintInfo = printInfo };

		public virtual NSView View { get; private set; }
		public virtual NSPrintInfo PrintInfo { get; set; }
		public virtual NSPrintPanel PrintPanel { get; set; } = new NSPrintPanel ();

		public virtual bool RunOperation () => false;
	}
}
