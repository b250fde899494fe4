/*
 * A light grey bar that reports vertical mouse drags through OnResize, passing each event's DeltaY
 * as a float. It shows the up-down resize cursor over its whole bounds, both through a cursor rect
 * and through CursorUpdate.
 */
using AppKit;
using Mirilix.PDF;
using CoreGraphics;
using MacUIControls;
using Constants = MacUIControls.Constants;

namespace Mac.Common
{
	public class ResizingSeparatorView : BBViewLayerBacked
	{
		public HandlerFloat OnResize;
		public ResizingSeparatorView ()
		{
			BackgroundColor = Constants.LIGHT_GREY;
			TranslatesAutoresizingMaskIntoConstraints = false;
		}

		public override void MouseDragged (NSEvent theEvent)
		{
			// With no handler set, drags are ignored.
			if (OnResize != null) {
				OnResize ((float)theEvent.DeltaY);
			}
		}

		public override void ResetCursorRects ()
		{
			base.ResetCursorRects ();
			CGRect pBounds = Bounds;
			NSCursor pCursor = NSCursor.ResizeUpDownCursor;
			pCursor.SetOnMouseEntered(true);
			pCursor.SetOnMouseExited(true);
			AddCursorRect (pBounds, pCursor);
		}

		public override void CursorUpdate (NSEvent theEvent)
		{
			NSCursor pCursor = NSCursor.ResizeUpDownCursor;
			pCursor.Set ();
		}
	}

}
