// Stand-in for the PDF engine's Apple layer: IBBImage, an image the platform wraps for the engine.
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;

namespace Mirilix.Apple.PDF
{
	public interface IBBImage : IDisposable, ICloneable
	{
		void Draw (BBRectangleF pRect);
		void Draw (BBPointF pPoint);
		ADrawImage ToADrawImage (IPDFGraphicsFactory pPDFGraphicsFactory);
		object Native { get; }
		BBSizeF Size { get; }
		void Save (string pFileName);
	}
}
