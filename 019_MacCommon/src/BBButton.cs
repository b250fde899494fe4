/*
 * NSButton whose cell is a BBButtonCell, so it draws the dark button style.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.PDF;
using Mirilix.PDF;
using CoreGraphics;
using Foundation;
using Mac.Common.User;

namespace Mac.Common
{
	public class BBButton : NSButton
	{
		public BBButton() : base()
		{
			Cell = new BBButtonCell ();
		}
	}
}
