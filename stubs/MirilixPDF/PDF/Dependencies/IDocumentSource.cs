// Stand-in for the PDF engine: IDocumentSource, where a document comes from (a cloud or project file the program hands the engine).
namespace Mirilix.PDF.Dependencies
{
	public interface IDocumentSource
	{
	}
}
