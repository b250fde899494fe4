using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;
using SelleTro.Framework;

namespace Mac.Common
{
  public partial class DrawingView
  {
		/// <summary>
		/// Outlines a space (a named region of the active page) on the canvas: each side of its
		/// outline is taken from PDF space to the screen and stroked. A space with fewer than three
		/// corners has no area and is not drawn.
		/// </summary>
		void PaintSpace(APDFGraphics pGraphics, Space pSpace)
		{
			BBPointF[] points = pSpace.Points;
			if (points == null || points.Length < 3) {
				return;
			}
			IDocumentCanvasCore canvas = m_oDocumentContext.GetTarget().DocumentCanvas;

			pGraphics.PushGS(GSCloneEnum.EVERYTHING);
			pGraphics.StrokeColor = BBColor.BB_BLUE10;
			pGraphics.StrokeWidth = 1;
			for (int i = 0; i < points.Length; i++) {
				// The last side closes the outline back to the first corner.
				pGraphics.DrawLine(canvas.PDFToScreen(points[i]), canvas.PDFToScreen(points[(i + 1) % points.Length]));
			}
			pGraphics.PopGS();
		}
  }
}
