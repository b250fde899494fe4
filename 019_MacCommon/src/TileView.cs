/*
 * Draws one Tile in a flipped view, shifting the context by the frame origin so the tile's
 * coordinates line up with the view.
 */
using AppKit;
using CoreGraphics;

namespace Mac.Common
{
	public class TileView : NSView
	{
		Tile m_oTile;

		public TileView(Tile pTile)
		{
			m_oTile = pTile;
		}

		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			var graphicsCtx = NSGraphicsContext.CurrentContext.GraphicsPort;
			graphicsCtx.TranslateCTM(-Frame.X, -Frame.Y);
			m_oTile.Draw (graphicsCtx);
		}
	}
}
