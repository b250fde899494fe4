/*
 * Header label that renders its title as bold 13-point white text and is positioned by constraints
 * rather than autoresizing.
 */
using Foundation;
using AppKit;
using MacUIControls;

namespace Mac.Common
{
	public class BBHeaderLabel : BBLabel
	{
		public BBHeaderLabel(string pTitle) : base(pTitle)
        {
            Font = NSFont.BoldSystemFontOfSize(13);
            TextColor = NSColor.White;
            TranslatesAutoresizingMaskIntoConstraints = false;
        }
	}
}
