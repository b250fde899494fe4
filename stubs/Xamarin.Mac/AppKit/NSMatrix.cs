// Stand-in for Apple's AppKit (Xamarin.Mac): NSMatrix.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A grid of copies of a prototype cell; in radio mode selecting a cell turns it on and the others off.</summary>
	public class NSMatrix : NSControl
	{
		NSCell[] m_cells = new NSCell[0];
		nint m_rows, m_columns;
		nint m_selected = -1;

		public NSMatrix () : base () { }
		public NSMatrix (CGRect frameRect) : base (frameRect) { }
		public NSMatrix (NSCoder coder) : base (coder) { }
		protected NSMatrix (NSObjectFlag t) : base (t) { }
		protected internal NSMatrix (IntPtr handle) : base (handle) { }

		public NSMatrix (CGRect frameRect, NSMatrixMode aMode, NSCell aCell, nint rowsHigh, nint colsWide) : base (frameRect)
		{
			Mode = aMode;
			Prototype = aCell;
			CellSize = aCell?.CellSize ?? CGSize.Empty;
			m_rows = rowsHigh;
			m_columns = colsWide;
			m_cells = Enumerable.Range (0, (int)(rowsHigh * colsWide)).Select (i => NewCell ()).ToArray ();
			if (aMode == NSMatrixMode.Radio && m_cells.Length > 0 && !AllowsEmptySelection)
				SelectCell (m_cells[0]);
		}

		NSCell NewCell ()
		{
			var c = Prototype?.Copy () as NSCell ?? new NSActionCell ();
			c.ControlView = this;
			return c;
		}

		public virtual NSMatrixMode Mode { get; set; }
		public virtual NSCell Prototype { get; set; }
		public virtual NSCell[] Cells => m_cells;
		public virtual nint Rows => m_rows;
		public virtual nint Columns => m_columns;
		public virtual CGSize CellSize { get; set; }
		public virtual CGSize IntercellSpacing { get; set; }
		public virtual bool AllowsEmptySelection { get; set; }

		/// <summary>As AppKit sizes a matrix: its rows and columns of cells with the spacing between them.</summary>
		public override CGSize IntrinsicContentSize => m_rows == 0 || m_columns == 0 ? base.IntrinsicContentSize
			: new CGSize (m_columns * CellSize.Width + (m_columns - 1) * IntercellSpacing.Width, m_rows * CellSize.Height + (m_rows - 1) * IntercellSpacing.Height);
		public virtual bool AutoRecalculatesCellSize { get; set; }
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }

		public virtual NSCell SelectedCell => m_selected >= 0 && m_selected < m_cells.Length ? m_cells[m_selected] : null;
		public virtual nint SelectedRow => m_selected < 0 || m_columns == 0 ? -1 : m_selected / m_columns;
		public virtual nint SelectedColumn => m_selected < 0 || m_columns == 0 ? -1 : m_selected % m_columns;
		public virtual nint SelectedTag => SelectedCell?.Tag ?? -1;

		public virtual NSCell CellAtRowColumn (nint row, nint column)
		{
			nint i = row * m_columns + column;
			return row < 0 || column < 0 || column >= m_columns || i >= m_cells.Length ? null : m_cells[i];
		}

		public NSCell this[nint column, nint row] => CellAtRowColumn (row, column);

		public virtual NSCell CellWithTag (nint anInt) => m_cells.FirstOrDefault (c => c.Tag == anInt);

		public virtual void SelectCell (NSCell aCell)
		{
			int i = Array.IndexOf (m_cells, aCell);
			if (i >= 0)
				Select (i);
		}

		public virtual bool SelectCellWithTag (nint anInt)
		{
			var c = CellWithTag (anInt);
			if (c == null)
				return false;
			SelectCell (c);
			return true;
		}

		public virtual void SelectCell (nint row, nint column)
		{
			if (row < 0 || column < 0) {
				if (AllowsEmptySelection)
					DeselectAllCells ();
				return;
			}
			var c = CellAtRowColumn (row, column);
			if (c != null)
				SelectCell (c);
		}

		void Select (int index)
		{
			m_selected = index;
			if (Mode == NSMatrixMode.Radio)
				for (int i = 0; i < m_cells.Length; i++)
					m_cells[i].State = i == index ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>As in AppKit, the matrix is flipped: row 0 is at the top.</summary>
		public override bool IsFlipped => true;

		/// <summary>A click on a cell (the event's place in the window; rows go down from the top, as the matrix is
		/// flipped, while the point converted from the window is measured up from the bottom) moves a button cell to its
		/// next state (a check box toggles), selects it and sends the action, in an enabled matrix and cell: as AppKit's
		/// sendAction, the cell's own action to its target when it has one, else the matrix's.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			var cell = CellAtRowColumn ((nint)Math.Floor ((double)((Bounds.Height - p.Y) / (CellSize.Height + IntercellSpacing.Height))),
				(nint)Math.Floor ((double)(p.X / (CellSize.Width + IntercellSpacing.Width))));
			if (!Enabled || cell == null || !cell.Enabled)
				return;
			(cell as NSButtonCell)?.Toggle ();
			SelectCell (cell);
			if (cell.Action != null)
				SendActionToTarget (cell.Action, cell.Target, this);
			else
				OnActivated ();
		}

		public virtual void DeselectAllCells ()
		{
			if (!AllowsEmptySelection && Mode == NSMatrixMode.Radio)
				return;
			m_selected = -1;
			foreach (var c in m_cells)
				c.State = NSCellStateValue.Off;
		}

	}
}
