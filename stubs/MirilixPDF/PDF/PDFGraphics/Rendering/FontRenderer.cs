// Stand-in for the PDF engine: FontRenderer, which draws text on a PDF graphics surface (here it draws nothing).
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public static class FontRenderer
	{
		public static void DrawString (APDFGraphics pGraphics, IBBFont pFont, IPDFBrush pBrush, string pText, float pFontSize)
		{
		}

		/// <summary>The text's width in units of one font size (the font measured at the size, divided by it).</summary>
		public static float MeasureStringWidth (IBBFont pFont, string pText, int pFontSize)
		{
			if (pFont == null || string.IsNullOrEmpty (pText) || pFontSize <= 0)
				return 0f;
			return pFont.Clone (pFontSize).MeasureText (pText).Width / pFontSize;
		}
	}
}
