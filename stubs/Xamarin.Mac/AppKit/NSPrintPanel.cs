// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintPanel.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPrintPanel : NSObject
	{
		public NSPrintPanel () : base () { }
		protected NSPrintPanel (NSObjectFlag t) : base (t) { }
		protected internal NSPrintPanel (IntPtr handle) : base (handle) { }

		public virtual NSPrintPanelOptions Options { get; set; }
		public virtual void AddAccessoryController (INSPrintPanelAccessorizing accessoryController) { }
	}
}
