using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;

namespace Mac.Common
{
	public abstract partial class AMacCacheUtilities
	{
		/// <summary>
		/// Outlines a space of a cached page on the document's canvas.
		/// </summary>
		void PaintSpace(APDFGraphics pGraphics, Space pSpace)
		{
			SpacePainter.Paint(pGraphics, pSpace, DocumentContext.DocumentCanvas);
		}
	}
}
