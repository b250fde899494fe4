// Stand-in for Apple's AppKit (Xamarin.Mac): NSDraggingInfo.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>What a drag brings to a destination: where it is, its pasteboard, its source and the operations allowed.</summary>
	public class NSDraggingInfo : NSObject
	{
		public NSDraggingInfo () : base () { }
		protected NSDraggingInfo (NSObjectFlag t) : base (t) { }
		protected internal NSDraggingInfo (IntPtr handle) : base (handle) { }

		public NSDraggingInfo (CGPoint draggingLocation, NSPasteboard draggingPasteboard, NSObject draggingSource, NSDragOperation draggingSourceOperationMask) : base ()
		{
			DraggingLocation = draggingLocation;
			DraggingPasteboard = draggingPasteboard;
			DraggingSource = draggingSource;
		}

		public virtual CGPoint DraggingLocation { get; }
		public virtual NSPasteboard DraggingPasteboard { get; }
		public virtual NSObject DraggingSource { get; }

		/// <summary>Calls the enumerator for each item on the drag's pasteboard, until it sets stop.</summary>
		public virtual void EnumerateDraggingItems (NSDraggingItemEnumerationOptions enumOpts, NSView view, NSPasteboardReading[] classArray, NSDictionary searchOptions, NSDraggingEnumerator enumerator)
		{
			NSDraggingSession.Enumerate (DraggingPasteboard, enumerator);
		}

		public virtual void EnumerateDraggingItems (NSDraggingItemEnumerationOptions enumOpts, NSView view, NSArray classArray, NSDictionary searchOptions, NSDraggingEnumerator enumerator)
		{
			NSDraggingSession.Enumerate (DraggingPasteboard, enumerator);
		}
	}
}
