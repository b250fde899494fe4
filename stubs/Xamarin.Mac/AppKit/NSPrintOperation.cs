// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintOperation.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>No printer is had here: running an operation lays out the view's pages on the print info's paper, runs
	/// the print panel, draws each page chosen there (to nothing) and prints their count.</summary>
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

		public virtual bool RunOperation ()
		{
			CurrentOperation = this;
			try {
				var range = new NSRange (1, 0);
				if (!View.KnowsPageRange (ref range)) {
					// AppKit's own pagination: as many paper heights as the view is high.
					nfloat height = PrintInfo.ImageablePageBounds.Height;
					range = new NSRange (1, height <= 0 ? 0 : (nint)Math.Ceiling ((double)(View.Frame.Height / height)));
				}
				// the pages the print panel's user chose among them
				var chosen = PrintPanel.Run (range);
				if (chosen == null)
					return false;
				range = chosen.Value;
				for (nint page = range.Location; page < range.Location + range.Length; page++)
					View.DrawRect (View.RectForPage (page));
				Console.Out.WriteLine ("Printed " + range.Length + " page(s) on paper of " + PrintInfo.PaperSize.Width + " x " + PrintInfo.PaperSize.Height + " points.");
				return true;
			} finally {
				CurrentOperation = null;
			}
		}
	}
}
