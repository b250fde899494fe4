/*
 * A table header cell whose text color and font come from an assigned UIState. It falls back to
 * the base values when no state is set or a getter returns null.
 */
using System;
using AppKit;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledTableHeaderCell")]
	public class BBStyledTableHeaderCell : NSTableHeaderCell
    {
		public BBStyledTableHeaderCell()
        {
        }

		public BBStyledTableHeaderCell(IntPtr pIntPtr) : base(pIntPtr)
		{
		}

		public UIState UIState { get; set; }

		public override NSColor TextColor => UIState?.TextColor() ?? base.TextColor;

		public override NSFont Font => UIState?.Font() ?? base.Font;
    }
}
