// Stand-in for the PDF engine: IHatchPatternRenderer.
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch
{
	/// <summary>Draws a hatch pattern's preview in one colour.</summary>
	public interface IHatchPatternRenderer
	{
		IBBImage GenerateImage(BBColor color, int width, int height);
	}
}
