// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewDataSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Answers a table view about its rows; the defaults hold no rows.</summary>
	public class NSTableViewDataSource : NSObject
	{
		public NSTableViewDataSource () : base () { }
		protected NSTableViewDataSource (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewDataSource (IntPtr handle) : base (handle) { }

		/// <summary>
		/// These defaults return a value, while Xamarin.Mac's base methods throw
		/// You_Should_Not_Call_base_In_This_Method when an override calls them.
		/// </summary>
		public virtual nint GetRowCount (NSTableView tableView) { return 0; }
		public virtual NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) { return null; }
		public virtual bool WriteRows (NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard) { return false; }
		public virtual NSDragOperation ValidateDrop (NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) { return NSDragOperation.None; }
		public virtual bool AcceptDrop (NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) { return false; }
		public virtual void DraggingSessionWillBegin (NSTableView tableView, NSDraggingSession draggingSession, CGPoint willBeginAtScreenPoint, NSIndexSet rowIndexes) { }
		public virtual void DraggingSessionEnded (NSTableView tableView, NSDraggingSession draggingSession, CGPoint endedAtScreenPoint, NSDragOperation operation) { }
	}
}
