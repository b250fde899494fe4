// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingSession.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A drag under way from a source: its pasteboard (the drag pasteboard) and where it is.</summary>
	public class NSDraggingSession : NSObject
	{
		public NSDraggingSession () : base () { }
		protected NSDraggingSession (NSObjectFlag t) : base (t) { }
		protected internal NSDraggingSession (IntPtr handle) : base (handle) { }

		public virtual NSPasteboard DraggingPasteboard { get; set; } = NSPasteboard.FromName (NSPasteboard.NSDragPasteboardName);
		public virtual CGPoint DraggingLocation { get; set; }

		/// <summary>
		/// Only the enumerator is used; AppKit also filters the items by classArray and
		/// searchOptions.
		/// </summary>
		public virtual void EnumerateDraggingItems (NSDraggingItemEnumerationOptions enumOpts, NSView view, NSArray classArray, NSDictionary searchOptions, NSDraggingEnumerator enumerator)
		{
			Enumerate (DraggingPasteboard, enumerator);
		}

		internal static void Enumerate (NSPasteboard pasteboard, NSDraggingEnumerator enumerator)
		{
			if (pasteboard == null || enumerator == null)
				return;
			bool stop = false;
			var items = pasteboard.PasteboardItems;
			for (int i = 0; i < items.Length && !stop; i++)
				enumerator (new NSDraggingItem (items[i]), i, ref stop);
		}
	}
}
