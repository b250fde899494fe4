/*
 * An Auto Layout view whose empty MouseDown and MouseUp overrides absorb clicks instead of handing
 * them on.
 */
using AppKit;

namespace Mac.Common
{
	public class DisableMouseView : NSView
	{
		public DisableMouseView ()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;
		}

		public override void MouseDown (NSEvent theEvent)
		{
		}

		public override void MouseUp (NSEvent theEvent)
		{
		}

	}

}
