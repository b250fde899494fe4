using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Spaces;
using SelleTro.Framework;

namespace Mac.Common
{
    public partial class LegacyDrawingView
    {
        /// <summary>
        /// Outlines a space of the active page on this view's canvas.
        /// </summary>
        void PaintSpace(APDFGraphics pGraphics, Space pSpace)
        {
            SpacePainter.Paint(pGraphics, pSpace, m_oDocumentContext.GetTarget().DocumentCanvas);
        }
    }
}
