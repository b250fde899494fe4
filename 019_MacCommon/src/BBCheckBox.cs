/*
 * NSButton set up as a switch-style checkbox drawn by BBCheckButtonCell, with no title, starting
 * unchecked and laid out with Auto Layout constraints.
 */
using AppKit;
using Mirilix.Apple.Resources;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;

namespace Mac.Common
{
	public class BBCheckBox : NSButton
	{
		public BBCheckBox () : base()
		{
			// The custom cell is installed before the button type is set, so the switch type
			// applies to that cell.
			Cell = new BBCheckButtonCell ();
			SetButtonType (NSButtonType.Switch);
			TranslatesAutoresizingMaskIntoConstraints = false;
			Title = string.Empty;
			State = NSCellStateValue.Off;
		}
	}
}
