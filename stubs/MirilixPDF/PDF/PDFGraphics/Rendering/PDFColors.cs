// Stand-in for the PDF engine: PDFColors, the named colours drawing code uses.
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public static class PDFColors
	{
		public static BBColor Black => BBColor.Black;
		public static BBColor Blue => BBColor.Blue;
		public static BBColor Gray => BBColor.Gray;
		/// <summary>Grey at half intensity.</summary>
		public static BBColor Gray50 => BBColor.FromArgb (128, 128, 128);
	}
}
