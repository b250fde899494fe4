// Stand-in for Apple's AppKit (Xamarin.Mac): NSOutlineView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An outline view asks its data source for the items under each expanded item; its rows are those items in order.</summary>
	public class NSOutlineView : NSTableView
	{
		public static readonly NSString ItemWillExpandNotification = new NSString ("NSOutlineViewItemWillExpandNotification");
		public static readonly NSString ItemDidExpandNotification = new NSString ("NSOutlineViewItemDidExpandNotification");
		public static readonly NSString ItemWillCollapseNotification = new NSString ("NSOutlineViewItemWillCollapseNotification");
		public static readonly NSString ItemDidCollapseNotification = new NSString ("NSOutlineViewItemDidCollapseNotification");

		readonly HashSet<NSObject> m_expanded = new HashSet<NSObject> ();
		List<(NSObject item, NSObject parent, int level)> m_rows;

		public NSOutlineView () : base () { }
		public NSOutlineView (CGRect frameRect) : base (frameRect) { }
		public NSOutlineView (NSCoder coder) : base (coder) { }
		protected NSOutlineView (NSObjectFlag t) : base (t) { }
		protected internal NSOutlineView (IntPtr handle) : base (handle) { }

		public new virtual NSOutlineViewDataSource DataSource {
			get { return WeakDataSource as NSOutlineViewDataSource; }
			set { WeakDataSource = value; m_rows = null; }
		}

		public new virtual NSOutlineViewDelegate Delegate {
			get { return WeakDelegate as NSOutlineViewDelegate; }
			set { WeakDelegate = value; }
		}

		public virtual NSTableColumn OutlineTableColumn { get; set; }
		public virtual nfloat IndentationPerLevel { get; set; } = 16;
		public virtual bool AutoresizesOutlineColumn { get; set; } = true;

		List<(NSObject item, NSObject parent, int level)> Rows {
			get {
				if (m_rows == null) {
					m_rows = new List<(NSObject, NSObject, int)> ();
					AddChildren (null, 0);
					ForgetRowHeights ();
				}
				return m_rows;
			}
		}

		void AddChildren (NSObject parent, int level)
		{
			var ds = DataSource;
			if (ds == null)
				return;
			nint n = ds.GetChildrenCount (this, parent);
			for (nint i = 0; i < n; i++) {
				var child = ds.GetChild (this, i, parent);
				m_rows.Add ((child, parent, level));
				if (child != null && m_expanded.Contains (child))
					AddChildren (child, level + 1);
			}
		}

		internal override nint AskRowCount () => Rows.Count;

		internal override NSView AskView (NSTableColumn column, nint row) => Delegate?.GetView (this, column, ItemAtRow (row));

		public static readonly NSString DisclosureButtonKey = new NSString ("NSOutlineViewDisclosureButtonKey");

		/// <summary>As AppKit places a cell of the outline column: indented one step per level, and one more for the
		/// disclosure button left of it.</summary>
		internal override CGRect CellFrame (nint column, nint row)
		{
			var frame = base.CellFrame (column, row);
			if (TableColumns ()[(int)column] != OutlineTableColumn || row >= Rows.Count)
				return frame;
			nfloat indent = (Rows[(int)row].level + 1) * IndentationPerLevel;
			return new CGRect (frame.X + indent, frame.Y, (nfloat)Math.Max (0, frame.Width - indent), frame.Height);
		}

		/// <summary>As AppKit shows a row's cell in the outline column, beside it (in its row view, left of the cell) the
		/// row's disclosure button when its item is expandable and the delegate shows its outline cell: at the row's
		/// indentation, on while the item is expanded; a click on it expands or collapses the item.</summary>
		public override NSView GetView (nint column, nint row, bool makeIfNecessary)
		{
			bool made = base.GetView (column, row, false) == null;
			var view = base.GetView (column, row, makeIfNecessary);
			var item = ItemAtRow (row);
			if (!made || view == null || TableColumns ()[(int)Math.Max (column, 0)] != OutlineTableColumn || !DataSource.ItemExpandable (this, item)
				|| !(Delegate?.ShouldShowOutlineCell (this, item) ?? true))
				return view;
			var button = new NSButton (new CGRect (view.Frame.X - IndentationPerLevel, 0, IndentationPerLevel, view.Frame.Height)) {
				Identifier = DisclosureButtonKey, BezelStyle = NSBezelStyle.Disclosure, Title = string.Empty,
				State = IsItemExpanded (item) ? NSCellStateValue.On : NSCellStateValue.Off
			};
			button.SetButtonType (NSButtonType.Toggle);
			button.Activated += (s, e) => {
				if (IsItemExpanded (item))
					CollapseItem (item);
				else
					ExpandItem (item);
			};
			GetRowView (row, false).AddSubview (button);
			return view;
		}

		internal override nfloat AskRowHeight (nint row) => Delegate?.GetRowHeight (this, ItemAtRow (row)) ?? RowHeight;

		internal override NSTableRowView AskRowView (nint row) => Delegate?.RowViewForItem (this, ItemAtRow (row));

		internal override bool AskShouldSelect (nint row) => Delegate?.ShouldSelectItem (this, ItemAtRow (row)) ?? true;

		internal override void TellSelectionDidChange (NSNotification n) => Delegate?.SelectionDidChange (n);

		internal override void TellDidClickColumn (NSTableColumn column) => Delegate?.DidClickTableColumn (this, column);

		public override void ReloadData ()
		{
			m_rows = null;
			base.ReloadData ();
		}

		public virtual void ReloadItem (NSObject item, bool reloadChildren)
		{
			m_rows = null;
		}

		public virtual void ReloadItem (NSObject item) => ReloadItem (item, false);

		public virtual NSObject ItemAtRow (nint row) => row >= 0 && row < Rows.Count ? Rows[(int)row].item : null;

		public virtual nint RowForItem (NSObject item) => Rows.FindIndex (r => Equals (r.item, item));

		public virtual nint LevelForItem (NSObject item)
		{
			var i = RowForItem (item);
			return i < 0 ? -1 : Rows[(int)i].level;
		}

		public virtual NSObject GetParent (NSObject item)
		{
			var i = RowForItem (item);
			return i < 0 ? null : Rows[(int)i].parent;
		}

		public virtual bool IsItemExpanded (NSObject item) => item != null && m_expanded.Contains (item);

		public virtual void ExpandItem (NSObject item) => ExpandItem (item, false);

		/// <summary>Expands the item (null: every item at the top) and, when asked, all below it; tells the delegate and observers.</summary>
		public virtual void ExpandItem (NSObject item, bool expandChildren)
		{
			var ds = DataSource;
			if (ds == null)
				return;
			if (item == null) {
				nint n = ds.GetChildrenCount (this, null);
				for (nint i = 0; i < n; i++)
					ExpandItem (ds.GetChild (this, i, null), expandChildren);
				return;
			}
			if (!ds.ItemExpandable (this, item))
				return;
			if (!m_expanded.Contains (item) && (Delegate?.ShouldExpandItem (this, item) ?? true)) {
				Post (ItemWillExpandNotification, item, n => Delegate?.ItemWillExpand (n));
				RowsChange (() => m_expanded.Add (item));
				Post (ItemDidExpandNotification, item, n => Delegate?.ItemDidExpand (n));
			}
			if (expandChildren) {
				nint n = ds.GetChildrenCount (this, item);
				for (nint i = 0; i < n; i++)
					ExpandItem (ds.GetChild (this, i, item), true);
			}
		}

		public virtual void CollapseItem (NSObject item) => CollapseItem (item, false);

		public virtual void CollapseItem (NSObject item, bool collapseChildren)
		{
			var ds = DataSource;
			if (item == null) {
				foreach (var top in Rows.Where (r => r.level == 0).Select (r => r.item).ToList ())
					CollapseItem (top, collapseChildren);
				return;
			}
			if (collapseChildren && ds != null) {
				nint n = ds.GetChildrenCount (this, item);
				for (nint i = 0; i < n; i++)
					CollapseItem (ds.GetChild (this, i, item), true);
			}
			if (m_expanded.Contains (item) && (Delegate?.ShouldCollapseItem (this, item) ?? true)) {
				Post (ItemWillCollapseNotification, item, n => Delegate?.ItemWillCollapse (n));
				RowsChange (() => m_expanded.Remove (item));
				Post (ItemDidCollapseNotification, item, n => Delegate?.ItemDidCollapse (n));
			}
		}

		/// <summary>As AppKit keeps the selected items selected when rows come or go (those hidden in a collapsed
		/// item are deselected), and shows the rows anew.</summary>
		void RowsChange (Action change)
		{
			var selected = SelectedRows.Select (i => ItemAtRow ((nint)i)).ToList ();
			change ();
			m_rows = null;
			MoveSelection (selected.Select (RowForItem).Where (row => row >= 0));
			base.ReloadData ();
		}

		/// <summary>As AppKit's outline holding the keys: Right expands the selected items and Left collapses them; other
		/// keys go as a table's do.</summary>
		public override void KeyDown (NSEvent theEvent)
		{
			string chars = Plain (theEvent) ? theEvent.Characters : null;
			if (chars != "\uF702" && chars != "\uF703") {
				base.KeyDown (theEvent);
				return;
			}
			foreach (var item in SelectedRows.Select (i => ItemAtRow ((nint)i)).ToList ())
				if (chars == "\uF703")
					ExpandItem (item);
				else
					CollapseItem (item);
		}

		void Post (NSString name, NSObject item, Action<NSNotification> toDelegate)
		{
			var userInfo = new NSMutableDictionary ();
			userInfo[new NSString ("NSObject")] = item;
			var n = new NSNotification (name, this, userInfo);
			toDelegate (n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		// The dragging session of rows under way.
		NSDraggingSession m_drag;

		/// <summary>As AppKit does, a drag from a clicked row whose items the data source writes to a pasteboard (the
		/// selected rows, when the clicked row is one of them) begins a dragging session, their writers on its drag pasteboard.</summary>
		public override void MouseDragged (NSEvent theEvent)
		{
			if (m_drag != null || ClickedRow < 0 || DataSource == null)
				return;
			var items = (SelectedRows.Contains ((nuint)ClickedRow) ? SelectedRows.Select (r => (nint)r) : new[] { ClickedRow }).Select (ItemAtRow).ToArray ();
			var writers = items.Select (i => DataSource.PasteboardWriterForItem (this, i)).ToArray ();
			if (writers.Any (w => w == null))
				return;
			m_drag = new NSDraggingSession { DraggingLocation = theEvent.LocationInWindow };
			m_drag.DraggingPasteboard.ClearContents ();
			m_drag.DraggingPasteboard.WriteObjects (writers);
			DataSource.DraggingSessionWillBegin (this, m_drag, Window.ConvertBaseToScreen (theEvent.LocationInWindow), NSArray.FromNSObjects (items));
		}

		/// <summary>The mouse up that ends a drag drops it where it is: the data source validates the drop there and, when it
		/// takes it, accepts it; the session then ends with the operation done (None when it was not taken).</summary>
		public override void MouseUp (NSEvent theEvent)
		{
			var drag = m_drag;
			m_drag = null;
			if (drag == null) {
				base.MouseUp (theEvent);
				return;
			}
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			var (item, index) = DropPlace (p);
			var info = new NSDraggingInfo (theEvent.LocationInWindow, drag.DraggingPasteboard, this, NSDragOperation.Copy | NSDragOperation.Move);
			var operation = Bounds.Contains (p) ? DataSource.ValidateDrop (this, info, item, index) : NSDragOperation.None;
			if (operation != NSDragOperation.None && !DataSource.AcceptDrop (this, info, item, index))
				operation = NSDragOperation.None;
			DataSource.DraggingSessionEnded (this, drag, Window.ConvertBaseToScreen (theEvent.LocationInWindow), operation);
		}

		/// <summary>Where a drop at the point goes, as AppKit proposes it: the top quarter of a row drops before its item
		/// (its parent and its index there), the bottom quarter after it (first in it when it is expanded), the rest on the
		/// item itself (index -1); below the rows, on the outline's root (null, -1).</summary>
		(NSObject item, nint index) DropPlace (CGPoint p)
		{
			nint row = GetRow (p);
			if (row < 0)
				return (null, -1);
			var (item, parent, _) = Rows[(int)row];
			var rect = RectForRow (row);
			nint index = Rows.Take ((int)row).Count (r => Equals (r.parent, parent));
			if (p.Y < rect.Y + rect.Height / 4)
				return (parent, index);
			if (p.Y <= rect.Bottom - rect.Height / 4)
				return (item, -1);
			return IsItemExpanded (item) ? (item, 0) : (parent, index + 1);
		}

		public virtual void InsertItems (NSIndexSet indexes, NSObject parent, NSTableViewAnimation animationOptions) => RowsChange (() => { });
		public virtual void RemoveItems (NSIndexSet indexes, NSObject parent, NSTableViewAnimation animationOptions) => RowsChange (() => { });
		public virtual void MoveItem (nint fromIndex, NSObject oldParent, nint toIndex, NSObject newParent) => RowsChange (() => { });

	}
}
