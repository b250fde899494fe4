// Stand-in for Apple's AppKit (Xamarin.Mac): NSOutlineViewDelegate.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSOutlineViewDelegate : NSObject
	{
		public NSOutlineViewDelegate () : base () { }
		protected NSOutlineViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineViewDelegate (IntPtr handle) : base (handle) { }

		/// <summary>
		/// These defaults behave as if no delegate method were implemented: no custom views, the
		/// view's own row height, and every selection, expansion and collapse allowed.
		/// Xamarin.Mac's base delegate methods throw when called instead.
		/// </summary>
		public virtual NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) { return null; }
		public virtual NSTableRowView RowViewForItem (NSOutlineView outlineView, NSObject item) { return null; }
		public virtual nfloat GetRowHeight (NSOutlineView outlineView, NSObject item) { return outlineView.RowHeight; }
		public virtual bool ShouldSelectItem (NSOutlineView outlineView, NSObject item) { return true; }
		public virtual bool ShouldExpandItem (NSOutlineView outlineView, NSObject item) { return true; }
		public virtual bool ShouldCollapseItem (NSOutlineView outlineView, NSObject item) { return true; }
		public virtual bool ShouldShowOutlineCell (NSOutlineView outlineView, NSObject item) { return true; }
		public virtual void SelectionDidChange (NSNotification notification) { }
		public virtual void ItemWillExpand (NSNotification notification) { }
		public virtual void ItemDidExpand (NSNotification notification) { }
		public virtual void ItemWillCollapse (NSNotification notification) { }
		public virtual void ItemDidCollapse (NSNotification notification) { }
		public virtual void DidAddRowView (NSOutlineView outlineView, NSTableRowView rowView, nint row) { }
		public virtual void DidRemoveRowView (NSOutlineView outlineView, NSTableRowView rowView, nint row) { }
		public virtual void ColumnDidResize (NSNotification notification) { }
		public virtual void DidClickTableColumn (NSOutlineView outlineView, NSTableColumn tableColumn) { }
		public virtual void DidDragTableColumn (NSOutlineView outlineView, NSTableColumn tableColumn) { }
	}
}
