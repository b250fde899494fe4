/*
 * Dropdown cell for hatch pattern buttons that applies no vertical text offset.
 */
using ElriLio.UIControls;

namespace Mac.Common
{
	public class HatchPatternDropdownButtonCell : BBStyledDropdownCell
	{
		protected override int CELL_TEXT_ADJUSTMENT_Y { get { return 0; } }
		
		public HatchPatternDropdownButtonCell() : base ()
		{
		}
	}
}
