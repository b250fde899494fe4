// Stand-in for the PDF engine: IDocumentSource, where a document comes from (a cloud or project file the program hands the engine).
namespace Mirilix.PDF.Dependencies
{
	public interface IDocumentSource
	{
		string RemoteFilePath { get; }
		bool IsAvailable (bool pRefresh = false);
		bool CanEdit (bool pRefresh = false);
		bool AutomatedCheckout (int pProgressID);
		bool AutomatedCheckin (int pProgressID, string pComments);
	}
}
