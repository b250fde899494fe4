// Stand-in for the PDF engine: FontRenderer, which draws text on a PDF graphics surface (here it draws nothing).
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public static class FontRenderer
	{
		public static void DrawString (APDFGraphics pGraphics, IBBFont pFont, IPDFBrush pBrush, string pText, float pFontSize)
		{
		}
	}
}
