/*
 * Declares snapping a PDF-space point to a grid, given the canvas.
 */
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Framework.DocumentView
{
	public interface IGridSnapper
	{
		BBPointF GetGridSnapPointPDF( IDocumentCanvasCore pDocumentCanvas, BBPointF pPt );
	}
}
