/*
 * Table column that installs a BBStyledTableHeaderCell as its header, given the table style's
 * Normal state when the column already belongs to a BBStyledTableView whose style has at least one
 * state.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
	[Register("BBStyledTableColumn")]
	public class BBStyledTableColumn : NSTableColumn
    {
        public BBStyledTableColumn()
        {
            Init();
        }

        public BBStyledTableColumn(IntPtr ptr) : base(ptr)
        {
            Init();
        }

        void Init()
        {
            var cell = new BBStyledTableHeaderCell();
            cell.Title = string.Empty; // Default to empty string to avoid text trunction

            if (TableView is BBStyledTableView view)
            {
                if (view.Style?.States != null && view.Style.States.Count > 0)
                {
                    cell.UIState = view.Style.States[UIStateEnum.Normal];
                }
            }
          
            HeaderCell = cell;
        }
    }
}
