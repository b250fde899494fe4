/*
 * A small round handle drawn in blue, or in orange while the pointer is over it, with a white dot
 * in the centre. It tells a click from a drag: a release raises OnNubbieClicked only if no drag
 * happened since the last release. Every drag event is forwarded through OnNubbieDragged.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common.Dock.Nubbie
{
	public class BBNubbie : BBViewLayerBacked
	{
		#region - Constants -


		private const float SMALL_CIRCLE_DIAM = 8f;


		#endregion


		#region - Members -


		private bool m_bMouseOver;

		private bool m_bMouseDragged;


		#endregion


		public BBNubbie()
		{
			// InVisibleRect makes the tracking area follow the view's visible rect. The Bounds
			// passed at construction therefore does not limit it.
			NSTrackingAreaOptions oOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.InVisibleRect;
			NSTrackingArea oTrackingArea = new NSTrackingArea(Bounds, oOptions, this, new NSDictionary());

			AddTrackingArea(oTrackingArea);
		}


		#region - Structs -


		public enum NubbiePosition
		{
			Left,
			Right,
			Bottom,
		}


		#endregion


		#region - Events -


		public event NubbieClickedHandler OnNubbieClicked;

		public event NubbieDraggedHandler OnNubbieDragged;


		#endregion

		#region - Delegates -


		public delegate void NubbieClickedHandler(NubbieEventArgs pArgs);

		public delegate void NubbieDraggedHandler(NSEvent pEvent);
		


		#endregion


		#region - Properties -


		public NubbiePosition Position { get; set; }


		#endregion

		#region - Public Methods -


		public override void DrawRect(CGRect dirtyRect)
		{
			CGContext g = NSGraphicsContext.CurrentContext.GraphicsPort;


			if (m_bMouseOver)
			{
				Constants.BB_ORANGE.Set();
			}
			else
			{
				Constants.JUICY_BLUE.Set();
			}

			NSImage oImage = null;

			switch (Position)
			{
				case NubbiePosition.Left:
					oImage = ImageUtilities.GetImage("Images/Chevron Left Right Padding.png");
					// For Left, the large circle's diameter equals the rect height, and the circle
					// starts one width to the left of the rect. For Bottom, the diameter is the
					// width, and the circle starts one height below the rect.
					g.FillEllipseInRect(new CGRect(dirtyRect.X - dirtyRect.Width, dirtyRect.Y, dirtyRect.Height, dirtyRect.Height));
					break;
				case NubbiePosition.Right:
					oImage = ImageUtilities.GetImage("Images/Chevron Right Left Padding.png");
					g.FillEllipseInRect(new CGRect(dirtyRect.X, dirtyRect.Y, dirtyRect.Height, dirtyRect.Height));
					break;
				case NubbiePosition.Bottom:
					oImage = ImageUtilities.GetImage("Images/Chevron Bottom Up Padding.png");
					g.FillEllipseInRect(new CGRect(dirtyRect.X, dirtyRect.Y - dirtyRect.Height, dirtyRect.Width, dirtyRect.Width));
					break;
			}

			NSColor.White.SetFill();
			// The dot is centred in the rect. For a 20×20 rect at the origin, it is drawn at (6,
			// 6) with size 8.
			g.FillEllipseInRect(new CGRect(dirtyRect.X - SMALL_CIRCLE_DIAM / 2 + dirtyRect.Width / 2, dirtyRect.Y - SMALL_CIRCLE_DIAM/2 + dirtyRect.Height/2, SMALL_CIRCLE_DIAM, SMALL_CIRCLE_DIAM));
		}

		public override void MouseUp(NSEvent theEvent)
		{
			// A drag sets the flag, so the release that ends it raises no click. The flag is
			// cleared on every release so the next press starts clean.
			if (!m_bMouseDragged)
			{
				NubbieEventArgs oArgs = new NubbieEventArgs();
				oArgs.Sender = this;
				if (OnNubbieClicked != null)
					OnNubbieClicked(oArgs);
			}
			m_bMouseDragged = false;
		}

		public override void MouseDown(NSEvent theEvent)
		{
		}

		public override void MouseDragged(NSEvent theEvent)
		{
			m_bMouseDragged = true;
			if (OnNubbieDragged != null)
				OnNubbieDragged(theEvent);
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			m_bMouseOver = true;
			NeedsDisplay = true;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			m_bMouseOver = false;
			NeedsDisplay = true;
		}

		#endregion
	}
}
