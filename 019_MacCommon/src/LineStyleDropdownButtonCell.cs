/*
 * A styled dropdown cell that sets its vertical text adjustment to 2.
 */
using ElriLio.UIControls;
using CoreGraphics;

namespace Mac.Common
{
	public class LineStyleDropdownButtonCell : BBStyledDropdownCell
	{
		protected override int CELL_TEXT_ADJUSTMENT_Y
		{
			get { return 2; }
		}
	}
}
