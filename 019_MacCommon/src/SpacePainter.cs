using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;

namespace Mac.Common
{
	/// <summary>
	/// Outlines a space (a named region of a page) for the drawing views and cache utilities that
	/// paint spaces over the active page.
	/// </summary>
	internal static class SpacePainter
	{
		/// <summary>
		/// Each side of the space's outline is taken from PDF space to the screen through the
		/// canvas and stroked; a space with fewer than three corners has no area and is not drawn.
		/// </summary>
		public static void Paint(APDFGraphics pGraphics, Space pSpace, IDocumentCanvasCore pCanvas)
		{
			BBPointF[] points = pSpace.Points;
			if (points == null || points.Length < 3 || pCanvas == null) {
				return;
			}

			pGraphics.PushGS(GSCloneEnum.EVERYTHING);
			pGraphics.StrokeColor = BBColor.BB_BLUE10;
			pGraphics.StrokeWidth = 1;
			for (int i = 0; i < points.Length; i++) {
				// The last side closes the outline back to the first corner.
				pGraphics.DrawLine(pCanvas.PDFToScreen(points[i]), pCanvas.PDFToScreen(points[(i + 1) % points.Length]));
			}
			pGraphics.PopGS();
		}
	}
}
