using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;
using SelleTro.Framework;

namespace Mac.Common
{
  public partial class DrawingView
  {
		/// <summary>
		/// Outlines a space (a named region of the active page) on the canvas.
		/// </summary>
		void PaintSpace(APDFGraphics pGraphics, Space pSpace)
		{
			SpacePainter.Paint(pGraphics, pSpace, m_oDocumentContext.GetTarget().DocumentCanvas);
		}
  }
}
