// Stand-in for Apple's AppKit (Xamarin.Mac): NSTableView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A table keeps its columns, source/delegate and selection, and asks the source for its rows and their views.</summary>
	public class NSTableView : NSControl
	{
		public static readonly NSString SelectionDidChangeNotification = new NSString ("NSTableViewSelectionDidChangeNotification");
		public static readonly NSString ColumnDidResizeNotification = new NSString ("NSTableViewColumnDidResizeNotification");

		readonly List<NSTableColumn> m_columns = new List<NSTableColumn> ();
		readonly NSMutableIndexSet m_selected = new NSMutableIndexSet ();
		readonly Dictionary<(nint, nint), NSView> m_views = new Dictionary<(nint, nint), NSView> ();
		readonly Dictionary<nint, NSTableRowView> m_rowViews = new Dictionary<nint, NSTableRowView> ();
		readonly HashSet<(nint, nint)> m_making = new HashSet<(nint, nint)> ();
		readonly Dictionary<string, Stack<NSView>> m_reusable = new Dictionary<string, Stack<NSView>> ();
		NSTableHeaderView m_headerView = new NSTableHeaderView ();

		public NSTableView () : base () { }
		public NSTableView (CGRect frameRect) : base (frameRect) { }
		public NSTableView (NSCoder coder) : base (coder) { }
		protected NSTableView (NSObjectFlag t) : base (t) { }
		protected internal NSTableView (IntPtr handle) : base (handle) { }

		public event EventHandler DoubleClick;

		public virtual NSObject WeakDelegate { get; set; }
		public virtual NSObject WeakDataSource { get; set; }

		public virtual NSTableViewSource Source {
			get { return WeakDataSource as NSTableViewSource; }
			set { WeakDataSource = value; WeakDelegate = value; ReloadData (); }
		}

		public virtual NSTableViewDelegate Delegate {
			get { return WeakDelegate as NSTableViewDelegate; }
			set { WeakDelegate = value; }
		}

		public virtual NSTableViewDataSource DataSource {
			get { return WeakDataSource as NSTableViewDataSource; }
			set { WeakDataSource = value; }
		}

		public virtual nfloat RowHeight { get; set; } = 17;
		public virtual CGSize IntercellSpacing { get; set; } = new CGSize (3, 2);
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor GridColor { get; set; }
		public virtual NSTableViewGridStyle GridStyleMask { get; set; }
		public virtual bool AllowsColumnReordering { get; set; } = true;
		public virtual bool AllowsColumnResizing { get; set; } = true;
		public virtual bool AllowsColumnSelection { get; set; }
		public virtual bool AllowsEmptySelection { get; set; } = true;
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool UsesAlternatingRowBackgroundColors { get; set; }
		public virtual NSTableViewColumnAutoresizingStyle ColumnAutoresizingStyle { get; set; } = NSTableViewColumnAutoresizingStyle.Uniform;
		public virtual NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
		public virtual NSTableViewDraggingDestinationFeedbackStyle DraggingDestinationFeedbackStyle { get; set; }
		public virtual Selector DoubleAction { get; set; }
		public virtual nint ClickedRow { get; internal set; } = -1;
		public virtual nint ClickedColumn { get; internal set; } = -1;
		public virtual nint SelectedColumn { get; private set; } = -1;

		public virtual NSTableHeaderView HeaderView {
			get { return m_headerView; }
			set {
				if (m_headerView?.Superview is NSClipView)
					m_headerView.RemoveFromSuperview ();
				m_headerView = value;
				if (value != null)
					value.TableView = this;
				EnclosingScrollView?.Tile ();
			}
		}

		// The rows as the source gives them.
		public virtual nint RowCount => AskRowCount ();

		internal virtual nint AskRowCount ()
		{
			if (WeakDataSource is NSTableViewSource s)
				return s.GetRowCount (this);
			if (WeakDataSource is NSTableViewDataSource d)
				return d.GetRowCount (this);
			return 0;
		}

		internal virtual NSView AskView (NSTableColumn column, nint row)
		{
			if (WeakDelegate is NSTableViewSource s)
				return s.GetViewForItem (this, column, row);
			if (WeakDelegate is NSTableViewDelegate d)
				return d.GetViewForItem (this, column, row);
			return null;
		}

		internal virtual nfloat AskRowHeight (nint row)
		{
			if (WeakDelegate is NSTableViewSource s)
				return s.GetRowHeight (this, row);
			if (WeakDelegate is NSTableViewDelegate d)
				return d.GetRowHeight (this, row);
			return RowHeight;
		}

		List<nfloat> m_heights;

		/// <summary>As AppKit does, each row's height is asked of the delegate (GetRowHeight) once the rows are
		/// reloaded, and the rows are laid out by them.</summary>
		List<nfloat> Heights {
			get {
				var count = RowCount;
				if (m_heights == null || m_heights.Count != count) {
					var heights = new List<nfloat> ();
					for (nint row = 0; row < count; row++)
						heights.Add (AskRowHeight (row));
					m_heights = heights;
				}
				return m_heights;
			}
		}

		internal void ForgetRowHeights () => m_heights = null;

		internal virtual NSTableRowView AskRowView (nint row)
		{
			if (WeakDelegate is NSTableViewSource s)
				return s.GetRowView (this, row);
			if (WeakDelegate is NSTableViewDelegate d)
				return d.GetRowView (this, row);
			return null;
		}

		internal virtual bool AskShouldSelect (nint row)
		{
			if (WeakDelegate is NSTableViewSource s)
				return s.ShouldSelectRow (this, row);
			if (WeakDelegate is NSTableViewDelegate d)
				return d.ShouldSelectRow (this, row);
			return true;
		}

		internal virtual void TellSelectionDidChange (NSNotification n)
		{
			if (WeakDelegate is NSTableViewSource s)
				s.SelectionDidChange (n);
			else if (WeakDelegate is NSTableViewDelegate d)
				d.SelectionDidChange (n);
		}

		// Columns.
		public virtual NSTableColumn[] TableColumns () => m_columns.ToArray ();

		public virtual void AddColumn (NSTableColumn tableColumn)
		{
			m_columns.Add (tableColumn);
			tableColumn.TableView = this;
		}

		public virtual void RemoveColumn (NSTableColumn tableColumn)
		{
			m_columns.Remove (tableColumn);
			tableColumn.TableView = null;
		}

		public virtual void MoveColumn (nint oldIndex, nint newIndex)
		{
			var c = m_columns[(int)oldIndex];
			m_columns.RemoveAt ((int)oldIndex);
			m_columns.Insert ((int)newIndex, c);
		}

		public virtual nint FindColumn (NSString identifier)
		{
			string id = identifier?.ToString ();
			return m_columns.FindIndex (c => c.Identifier == id);
		}

		public virtual NSTableColumn FindTableColumn (NSString identifier)
		{
			var i = FindColumn (identifier);
			return i < 0 ? null : m_columns[(int)i];
		}

		public virtual nint ColumnCount => m_columns.Count;

		// Reloading forgets the views made so far and keeps the selection within the rows.
		/// <summary>Calls the block for each row view made so far, in row order.</summary>
		public virtual void EnumerateAvailableRowViews (Action<NSTableRowView, nint> callback)
		{
			foreach (var kv in m_rowViews.OrderBy (kv => (long)kv.Key).ToArray ())
				callback (kv.Value, kv.Key);
		}

		public virtual void ReloadData ()
		{
			foreach (var kv in m_views)
				Recycle (kv.Value);
			m_views.Clear ();
			foreach (var kv in m_rowViews)
				kv.Value.RemoveFromSuperview ();
			m_rowViews.Clear ();
			m_heights = null;
			var count = RowCount;
			foreach (var i in m_selected.ToArray ())
				if ((nint)i >= count)
					m_selected.Remove (i);
			SizeToClipView ();
			Tile ();
		}

		/// <summary>As AppKit tiles a table in a clip view: its frame is as tall as its rows and, unless its columns
		/// resize with it, as wide as its columns, and at least as large as the clip view (columns that resize with it
		/// share the clip view's width); its header view, shown in the scroll view, is as wide.</summary>
		internal void SizeToClipView ()
		{
			if (!(Superview is NSClipView clip))
				return;
			nint count = RowCount;
			nfloat rows = count == 0 ? 0 : RectForRow (count - 1).Bottom;
			nfloat columns = m_columns.Aggregate ((nfloat)0, (sum, c) => sum + c.Width + IntercellSpacing.Width);
			var size = clip.Bounds.Size;
			nfloat width = ColumnAutoresizingStyle == NSTableViewColumnAutoresizingStyle.None ? (nfloat)Math.Max (size.Width, columns) : size.Width;
			Frame = new CGRect (Frame.X, Frame.Y, width, (nfloat)Math.Max (size.Height, rows));
			if (m_headerView?.Superview is NSClipView)
				m_headerView.Frame = new CGRect (0, 0, Frame.Width, m_headerView.Frame.Height);
		}

		/// <summary>As AppKit tiles a table put into a clip view.</summary>
		public override void ViewDidMoveToSuperview ()
		{
			base.ViewDidMoveToSuperview ();
			SizeToClipView ();
		}

		/// <summary>As AppKit shows a table in a window: the views of the rows in its visible rect are made through the
		/// delegate, placed in their rows, and displayed.</summary>
		internal void Tile ()
		{
			for (NSView v = this; v != null; v = v.Superview)
				if (v.Hidden)
					return;
			if (Window == null)
				return;
			var rows = RowsInRect (VisibleRect ());
			for (nint row = rows.Location; row < rows.Location + rows.Length; row++)
				for (int column = 0; column < m_columns.Count; column++)
					GetView (column, row, true)?.Display ();
		}

		/// <summary>As AppKit lays out a table that enters a window or is resized: the views of the rows it shows are made.</summary>
		public override void ViewDidMoveToWindow ()
		{
			base.ViewDidMoveToWindow ();
			Tile ();
		}

		/// <summary>As AppKit resizes a table: unless its ColumnAutoresizingStyle is None, its columns share out the width
		/// they do not fill (or lose what they overfill), the last taking what is left; the rows made so far, and their
		/// views, follow the table's width and their columns'.</summary>
		public override CGRect Frame {
			get { return base.Frame; }
			set {
				bool resized = base.Frame.Width != value.Width;
				base.Frame = value;
				if (resized && ColumnAutoresizingStyle != NSTableViewColumnAutoresizingStyle.None && m_columns.Count > 0) {
					nfloat left = value.Width - m_columns.Aggregate ((nfloat)0, (sum, c) => sum + c.Width + IntercellSpacing.Width);
					nfloat share = (nfloat)Math.Floor (left / m_columns.Count);
					foreach (var c in m_columns)
						c.Width = (nfloat)Math.Max (c.MinWidth, c.Width + (c == m_columns.Last () ? left - share * (m_columns.Count - 1) : share));
				}
				if (resized) {
					foreach (var kv in m_rowViews.ToArray ())
						kv.Value.Frame = RectForRow (kv.Key);
					foreach (var kv in m_views.Where (kv => kv.Key.Item2 < m_columns.Count).ToArray ())
						kv.Value.Frame = CellFrame (kv.Key.Item2, kv.Key.Item1);
				}
				Tile ();
			}
		}

		/// <summary>As AppKit shows a table unhidden (itself or a view above it): the views of the rows it shows are made at
		/// the next layout pass, once the main loop comes round (not while it is being unhidden).</summary>
		public override void ViewDidUnhide ()
		{
			base.ViewDidUnhide ();
			MainLoop.Post (Tile);
		}

		/// <summary>The views of those cells are given back and, where the rows are shown, asked of the delegate again.</summary>
		public virtual void ReloadData (NSIndexSet rowIndexes, NSIndexSet columnIndexes)
		{
			foreach (var r in rowIndexes)
				foreach (var c in columnIndexes)
					if (m_views.TryGetValue (((nint)r, (nint)c), out var v)) {
						Recycle (v);
						m_views.Remove (((nint)r, (nint)c));
					}
			Tile ();
		}

		void Recycle (NSView v)
		{
			if (v?.Identifier == null)
				return;
			v.RemoveFromSuperview ();
			if (!m_reusable.TryGetValue (v.Identifier, out var stack))
				m_reusable[v.Identifier] = stack = new Stack<NSView> ();
			v.PrepareForReuse ();
			stack.Push (v);
		}

		/// <summary>A view given back by an earlier reload under that identifier, else null (the caller makes one).</summary>
		public virtual NSView MakeView (string identifier, NSObject owner)
		{
			if (identifier != null && m_reusable.TryGetValue (identifier, out var stack) && stack.Count > 0)
				return stack.Pop ();
			return null;
		}

		public virtual NSView GetView (nint column, nint row, bool makeIfNecessary)
		{
			// column -1 (SelectedColumn while rows, not a column, are selected): the row's view in its first column, as AppKit gives it
			if (column < 0)
				column = 0;
			if (m_views.TryGetValue ((row, column), out var v))
				return v;
			if (!makeIfNecessary || row < 0 || row >= RowCount || column < 0 || column >= m_columns.Count)
				return null;
			// as AppKit makes a cell's view once: a layout the delegate sets off while it makes it (a row's height noted
			// changed) does not ask for that cell again
			if (!m_making.Add ((row, column)))
				return null;
			try {
				v = AskView (m_columns[(int)column], row);
			} finally {
				m_making.Remove ((row, column));
			}
			// here a view lays out as soon as it is given constraints (AppKit lays it out later, once placed in its row): a
			// table reloaded by that layout, as the delegate made the view, has made this cell's view again, which stays
			if (m_views.TryGetValue ((row, column), out var again))
				return again;
			if (v != null) {
				m_views[(row, column)] = v;
				var rowView = GetRowView (row, true);
				v.Frame = CellFrame (column, row);
				rowView.AddSubview (v);
			}
			return v;
		}

		// A cell's view in its row: its column's place and width, the row's height.
		internal virtual CGRect CellFrame (nint column, nint row)
		{
			nfloat x = m_columns.Take ((int)column).Aggregate ((nfloat)0, (sum, c) => sum + c.Width + IntercellSpacing.Width);
			return new CGRect (x, 0, m_columns[(int)column].Width, Heights[(int)row]);
		}

		public virtual NSTableRowView GetRowView (nint row, bool makeIfNecessary)
		{
			if (m_rowViews.TryGetValue (row, out var rv))
				return rv;
			if (!makeIfNecessary || row < 0 || row >= RowCount)
				return null;
			rv = AskRowView (row) ?? new NSTableRowView ();
			rv.Selected = m_selected.Contains (row);
			m_rowViews[row] = rv;
			rv.Frame = RectForRow (row);
			AddSubview (rv);
			return rv;
		}

		public virtual nint RowForView (NSView view)
		{
			for (var v = view; v != null; v = v.Superview) {
				foreach (var kv in m_views)
					if (kv.Value == v)
						return kv.Key.Item1;
				foreach (var kv in m_rowViews)
					if (kv.Value == v)
						return kv.Key;
			}
			return -1;
		}

		// Row geometry: rows of their heights plus the vertical intercell spacing.
		nfloat Height (nint row) => (row < Heights.Count ? Heights[(int)row] : RowHeight) + IntercellSpacing.Height;

		public virtual CGRect RectForRow (nint row)
		{
			nfloat y = 0;
			for (nint i = 0; i < row; i++)
				y += Height (i);
			return new CGRect (0, y, Frame.Width, Height (row));
		}

		public virtual nint GetRow (CGPoint point)
		{
			nfloat y = 0;
			for (nint row = 0; row < RowCount && point.Y >= 0; row++)
				if (point.Y < (y += Height (row)))
					return row;
			return -1;
		}

		public virtual nint GetColumn (CGPoint point)
		{
			nfloat x = 0;
			for (int i = 0; i < m_columns.Count; i++) {
				x += m_columns[i].Width + IntercellSpacing.Width;
				if (point.X < x)
					return i;
			}
			return -1;
		}

		public virtual NSRange RowsInRect (CGRect rect)
		{
			nint first = 0, last = 0;
			nfloat y = 0;
			for (nint row = 0; row < RowCount; row++) {
				nfloat h = Height (row);
				if (y + h <= rect.Y)
					first = row + 1;
				if (y < rect.Y + rect.Height)
					last = row + 1;
				y += h;
			}
			return new NSRange (first, Math.Max (0, last - first));
		}

		public virtual void NoteHeightOfRowsWithIndexesChanged (NSIndexSet indexSet)
		{
			m_heights = null;
			foreach (var kv in m_rowViews)
				kv.Value.Frame = RectForRow (kv.Key);
			SizeToClipView ();
		}

		/// <summary>As AppKit does, the least scroll of the clip view the table is in that shows the whole row; none while
		/// nothing of the table is shown (the clip view not laid out yet).</summary>
		public virtual void ScrollRowToVisible (nint row)
		{
			if (!(Superview is NSClipView clip) || row < 0 || row >= RowCount || VisibleRect ().Size.IsEmpty)
				return;
			var r = ConvertRectToView (RectForRow (row), clip);
			var b = clip.Bounds;
			if (r.Y < b.Y)
				clip.ScrollToPoint (new CGPoint (b.X, r.Y));
			else if (r.Bottom > b.Bottom)
				clip.ScrollToPoint (new CGPoint (b.X, r.Bottom - b.Height));
		}

		/// <summary>As in AppKit, the first row is at the top.</summary>
		public override bool IsFlipped => true;

		// Selection.
		public virtual nint SelectedRow => m_selected.Count == 0 ? -1 : (nint)m_selected.FirstIndex;
		public virtual nint SelectedRowCount => (nint)m_selected.Count;
		public virtual NSIndexSet SelectedRows => new NSIndexSet (m_selected);

		public virtual void SelectRow (nint row, bool byExtendingSelection)
		{
			SelectRows (NSIndexSet.FromIndex (row), byExtendingSelection);
		}

		public virtual void SelectRows (NSIndexSet indexes, bool byExtendingSelection)
		{
			var before = new NSIndexSet (m_selected);
			if (!byExtendingSelection || !AllowsMultipleSelection)
				m_selected.Clear ();
			foreach (var i in indexes) {
				if ((nint)i < RowCount && AskShouldSelect ((nint)i))
					m_selected.Add (i);
				if (!AllowsMultipleSelection)
					break;
			}
			SelectionChanged (before);
		}

		public virtual void DeselectRow (nint row)
		{
			var before = new NSIndexSet (m_selected);
			m_selected.Remove ((nuint)row);
			SelectionChanged (before);
		}

		public virtual void DeselectAll (NSObject sender)
		{
			var before = new NSIndexSet (m_selected);
			m_selected.Clear ();
			SelectionChanged (before);
		}

		public virtual void SelectAll (NSObject sender)
		{
			if (!AllowsMultipleSelection)
				return;
			SelectRows (NSIndexSet.FromNSRange (new NSRange (0, RowCount)), false);
		}

		/// <summary>The selected rows become these (the rows the selected items are shown in after rows came or went);
		/// the observers hear of it only when selected rows went.</summary>
		internal void MoveSelection (IEnumerable<nint> rows)
		{
			var before = new NSIndexSet (m_selected);
			m_selected.Clear ();
			foreach (var row in rows)
				m_selected.Add ((nuint)row);
			if (m_selected.Count < before.Count)
				SelectionChanged (before);
		}

		void SelectionChanged (NSIndexSet before)
		{
			if (before.IsEqual (m_selected))
				return;
			foreach (var kv in m_rowViews)
				kv.Value.Selected = m_selected.Contains (kv.Key);
			var n = new NSNotification (SelectionDidChangeNotification, this, null);
			TellSelectionDidChange (n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		// Rows inserted, removed or moved: the cached views follow the rows.
		public virtual void BeginUpdates () { }
		public virtual void EndUpdates () { }

		public virtual void InsertRows (NSIndexSet indexes, NSTableViewAnimation insertionAnimationOptions)
		{
			ReloadData ();
		}

		public virtual void RemoveRows (NSIndexSet indexes, NSTableViewAnimation removalAnimationOptions)
		{
			var sel = m_selected.ToArray ();
			m_selected.Clear ();
			foreach (var i in sel)
				if (!indexes.Contains (i))
					m_selected.Add (i - (nuint)indexes.Count (x => x < i));
			ReloadData ();
		}

		public virtual void MoveRow (nint oldIndex, nint newIndex)
		{
			bool wasSelected = m_selected.Contains (oldIndex);
			m_selected.Remove ((nuint)oldIndex);
			if (wasSelected)
				m_selected.Add ((nuint)newIndex);
			ReloadData ();
		}

		public override bool AcceptsFirstResponder () => true;

		/// <summary>A click on a row (the event's place in the window) makes it the clicked row and selects it, and sends
		/// the action; a double-click sends the double action (and tells DoubleClick) instead. As AppKit does, a table
		/// that accepts first responder becomes it first.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (AcceptsFirstResponder ())
				Window?.MakeFirstResponder (this);
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			ClickedRow = GetRow (p);
			ClickedColumn = ClickedRow < 0 ? -1 : GetColumn (p);
			if (ClickedRow >= 0)
				SelectRow (ClickedRow, (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) != 0);
			if (theEvent.ClickCount == 2) {
				if (DoubleAction != null)
					SendAction (DoubleAction, Target);
				DoubleClick?.Invoke (this, EventArgs.Empty);
			} else if (Action != null)
				SendAction (Action, Target);
		}

		/// <summary>As AppKit's table holding the keys takes Up and Down (moveUp:, moveDown:): the row above the first selected
		/// row or below the last (with none, the last or the first row), past those the delegate would not have selected, is
		/// selected as a click selects it and scrolled into view; at the first or last row the selection stays. Other keys,
		/// and these with a modifier key, go on up the responder chain.</summary>
		public override void KeyDown (NSEvent theEvent)
		{
			string chars = Plain (theEvent) ? theEvent.Characters : null;
			if (chars != "\uF700" && chars != "\uF701") {
				base.KeyDown (theEvent);
				return;
			}
			int step = chars == "\uF700" ? -1 : 1;
			nint row = m_selected.Count == 0 ? (step < 0 ? RowCount : -1) : (nint)(step < 0 ? m_selected.FirstIndex : m_selected.LastIndex);
			while ((row += step) >= 0 && row < RowCount && !AskShouldSelect (row)) { }
			if (row >= 0 && row < RowCount) {
				SelectRow (row, false);
				ScrollRowToVisible (row);
			}
		}

		/// <summary>Whether the key was pressed without Shift, Control, Option or Command.</summary>
		internal static bool Plain (NSEvent theEvent) => (theEvent.ModifierFlags & NSMenu.KeyModifiers) == 0;

		/// <summary>As AppKit tells the delegate of a click on a column's header.</summary>
		internal virtual void TellDidClickColumn (NSTableColumn column)
		{
			if (WeakDelegate is NSTableViewSource s)
				s.DidClickTableColumn (this, column);
			else if (WeakDelegate is NSTableViewDelegate d)
				d.DidClickTableColumn (this, column);
		}

		// Dragging.
		public virtual void SetDropRowDropOperation (nint row, NSTableViewDropOperation dropOperation) { }
	}
}
