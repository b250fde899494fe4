// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSTableViewDelegate : NSObject
	{
		public NSTableViewDelegate () : base () { }
		protected NSTableViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSTableViewDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Every default here returns or does something, while Xamarin.Mac's base methods throw
		/// You_Should_Not_Call_base_In_This_Method when an override calls them.
		/// </summary>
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
