/*
 * Tracking-area owner that records whether the mouse is inside its area and forwards enter and
 * exit events to the parent view.
 */
using AppKit;

namespace ElriLio.UIControls
{
	public class BBStyledResponder : NSResponder
	{
		NSView _parentView;

		public BBStyledResponder(NSView pParentView)
		{
			_parentView = pParentView;
		}

		public bool IsMouseInside { get; private set; }

		public override void MouseEntered(NSEvent theEvent)
		{
			IsMouseInside = true;
			_parentView.MouseEntered(theEvent);
		}

		public override void MouseExited(NSEvent theEvent)
		{
			IsMouseInside = false;
			_parentView.MouseExited(theEvent);
		}
	}
}
