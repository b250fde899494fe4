// Stand-in for Apple's AppKit (Xamarin.Mac): NSPrintPanel.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>The print panel: a window that shows the accessory controllers' views (what a queued modal answer finds
	/// there, NSApplication.QueueModalAnswer) and asks, as the other panels do, which pages to print: a queued answer
	/// (NSApplication.QueueAnswers), else the next line of standard input in the command loop: "all", a page, or
	/// "first-last"; an empty answer, or none, cancels.</summary>
	public class NSPrintPanel : NSObject
	{
		readonly List<INSPrintPanelAccessorizing> m_accessories = new List<INSPrintPanelAccessorizing> ();

		public NSPrintPanel () : base () { }
		protected NSPrintPanel (NSObjectFlag t) : base (t) { }
		protected internal NSPrintPanel (IntPtr handle) : base (handle) { }

		public virtual NSPrintPanelOptions Options { get; set; }
		public virtual void AddAccessoryController (INSPrintPanelAccessorizing accessoryController) => m_accessories.Add (accessoryController);

		/// <summary>Runs the panel for the view's pages (pPages, one-based): the pages chosen, within them, or null when
		/// cancelled.</summary>
		internal NSRange? Run (NSRange pPages)
		{
			var controllers = m_accessories.OfType<NSViewController> ().ToList ();
			var window = new NSPanel (new CGRect (0, 0, 440, controllers.Sum (c => (double)c.View.Frame.Height)), NSWindowStyle.Titled, NSBackingStore.Buffered, false) {
				Title = "Print",
			};
			nfloat y = window.ContentView.Frame.Height;
			foreach (var c in controllers) {
				y -= c.View.Frame.Height;
				c.View.SetFrameOrigin (new CGPoint (0, y));
				window.ContentView.AddSubview (c.View);
			}
			string answer;
			// as AppKit shows the panel, it is the key window (its fields take the keys typed) until it closes
			var below = NSApplication.SharedApplication.KeyWindow;
			try {
				window.OrderFront (this);
				window.MakeKeyWindow ();
				NSApplication.RunQueuedModalAnswer (window);
				answer = NSApplication.SharedApplication.ReadInputLine ("Print pages " + pPages.Location + " to " + (pPages.Location + pPages.Length - 1)
					+ (controllers.Count == 0 ? "" : " with " + string.Join (", ", controllers.Select (c => c.Title))) + " (all, a page or first-last; an empty line cancels):")?.Trim ();
			} finally {
				foreach (var c in controllers) {
					c.View.RemoveFromSuperview ();
				}
				window.OrderOut (this);
				below?.MakeKeyWindow ();
			}
			if (string.IsNullOrEmpty (answer))
				return null;
			if (answer.Equals ("all", StringComparison.OrdinalIgnoreCase))
				return pPages;
			var ends = answer.Split ('-');
			if (ends.Length > 2 || !long.TryParse (ends[0], out var first) || !long.TryParse (ends[ends.Length - 1], out var last))
				return null;
			first = Math.Max (first, (long)pPages.Location);
			last = Math.Min (last, (long)(pPages.Location + pPages.Length - 1));
			return new NSRange ((nint)first, (nint)Math.Max (0, last - first + 1));
		}
	}
}
