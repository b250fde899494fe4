// Stand-in for the PDF engine: ALineStyle, the base of the line styles a markup's border can take.
namespace Mirilix.PDF.PDFGraphics.Line
{
	public abstract class ALineStyle : Mirilix.Types.Core.Interfaces.ILineStyle
	{
		public abstract string Name { get; }
		public abstract string Description { get; }
	}
}
