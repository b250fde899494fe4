// Stand-in for the PDF engine: the pen, brush, font, bitmap and format types of the graphics layer.
using System;
using System.IO;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
	public enum PixelSnapMode { None, Snap, Round }
	public enum PDFImageFormat { PNG, PDFImageFormatPNG, JPEG, Jpeg, Bmp, Gif, Tiff }
	public enum PDFPixelFormat { ARGB, ARGB32, Format32bppPArgb, ThirtyTwoBitsRgbaPreMultipliedAlpha, Format8bppIndexed, Format1bppIndexed }

	public partial interface IPDFPen
	{
		BBColor Color { get; set; }
		float Width { get; set; }
		float[] DashPattern { get; set; }
	}

	public interface IBBFont
	{
		IBBFont Clone (float pSize);
		BBSizeF MeasureText (string pText);
		string Name { get; }
		float Size { get; }
		bool Bold { get; }
		bool Italic { get; }
		bool Underline { get; }
		bool Strickout { get; }
	}

	/// <summary>A bitmap the renderer draws into, placed on the page by its four draw points.</summary>
	public interface IRenderableBitmap : IDisposable
	{
		int Width { get; }
		int Height { get; }
		BBPointF[] DrawPoints { get; set; }
		/// <summary>Moves the draw points by a 3x2 matrix given as its six elements.</summary>
		void TransformPoints (float[] pMatrixElements);
		IRenderableBitmap Clone ();
	}
}
