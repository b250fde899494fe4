// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewSource.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Data source and delegate of a table view in one object.</summary>
	public class NSTableViewSource : NSObject
	{
		public NSTableViewSource () : base () { }
		protected NSTableViewSource (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewSource (IntPtr handle) : base (handle) { }

		/// <summary>
		/// These defaults return a value or do nothing, while Xamarin.Mac's base methods throw
		/// You_Should_Not_Call_base_In_This_Method when an override calls them.
		/// </summary>
		public virtual nint GetRowCount (NSTableView tableView) { return 0; }
		public virtual NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row) { return null; }
		public virtual bool WriteRows (NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard) { return false; }
		public virtual NSDragOperation ValidateDrop (NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) { return NSDragOperation.None; }
		public virtual bool AcceptDrop (NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) { return false; }
		public virtual void DraggingSessionWillBegin (NSTableView tableView, NSDraggingSession draggingSession, CGPoint willBeginAtScreenPoint, NSIndexSet rowIndexes) { }
		public virtual void DraggingSessionEnded (NSTableView tableView, NSDraggingSession draggingSession, CGPoint endedAtScreenPoint, NSDragOperation operation) { }
		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) { return null; }
		public virtual NSTableRowView GetRowView (NSTableView tableView, nint row) { return null; }
		public virtual nfloat GetRowHeight (NSTableView tableView, nint row) { return tableView.RowHeight; }
		public virtual bool IsGroupRow (NSTableView tableView, nint row) { return false; }
		public virtual bool ShouldSelectRow (NSTableView tableView, nint row) { return true; }
		public virtual NSIndexSet GetSelectionIndexes (NSTableView tableView, NSIndexSet proposedSelectionIndexes) { return proposedSelectionIndexes; }
		public virtual void SelectionDidChange (NSNotification notification) { }
		public virtual void DidAddRowView (NSTableView tableView, NSTableRowView rowView, nint row) { }
		public virtual void DidRemoveRowView (NSTableView tableView, NSTableRowView rowView, nint row) { }
		public virtual nfloat GetSizeToFitColumnWidth (NSTableView tableView, nint column) { return tableView.TableColumns ()[column].Width; }
		public virtual void ColumnDidResize (NSNotification notification) { }
		public virtual void DidClickTableColumn (NSTableView tableView, NSTableColumn tableColumn) { }
		public virtual void DidDragTableColumn (NSTableView tableView, NSTableColumn tableColumn) { }
	}
}
