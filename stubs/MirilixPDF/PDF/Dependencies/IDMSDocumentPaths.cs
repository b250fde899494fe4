// Stand-in for the PDF engine: IDMSDocumentPaths, the server path of a document kept in a document-management system.
namespace Mirilix.PDF.Dependencies
{
	public interface IDMSDocumentPaths
	{
		string RemoteFilePath { get; }
	}
}
