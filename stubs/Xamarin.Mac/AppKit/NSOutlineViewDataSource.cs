// Stand-in for Apple's AppKit (Xamarin.Mac): NSOutlineViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Answers an outline view about its items; the defaults hold none.</summary>
	public class NSOutlineViewDataSource : NSObject
	{
		public NSOutlineViewDataSource () : base () { }
		protected NSOutlineViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineViewDataSource (IntPtr handle) : base (handle) { }

		/// <summary>
		/// These defaults answer as an empty outline that accepts no drop, unlike Xamarin.Mac,
		/// whose base data-source methods throw when called.
		/// </summary>
		public virtual nint GetChildrenCount (NSOutlineView outlineView, NSObject item) { return 0; }
		public virtual NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item) { return null; }
		public virtual bool ItemExpandable (NSOutlineView outlineView, NSObject item) { return false; }
		public virtual NSObject GetObjectValue (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) { return null; }
		public virtual INSPasteboardWriting PasteboardWriterForItem (NSOutlineView outlineView, NSObject item) { return null; }
		public virtual NSDragOperation ValidateDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) { return NSDragOperation.None; }
		public virtual bool AcceptDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) { return false; }
		public virtual void DraggingSessionWillBegin (NSOutlineView outlineView, NSDraggingSession session, CGPoint screenPoint, NSArray draggedItems) { }
		public virtual void DraggingSessionEnded (NSOutlineView outlineView, NSDraggingSession session, CGPoint screenPoint, NSDragOperation operation) { }
	}
}
