// Stand-in for the PDF engine: IDocComponentFactory, what a document source may supply to build a document's parts.
namespace Mirilix.PDF.Dependencies.DocComponents
{
	public interface IDocComponentFactory
	{
	}
}
