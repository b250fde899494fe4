// Stand-in for the PDF engine: the document-management source a document is opened from, its paths, and the factory of its components.
namespace Mirilix.PDF.Dependencies
{
	/// <summary>Where a document managed outside the file system (a cloud or project entry) comes from.</summary>
	public interface IDocumentSource
	{
		string RemoteFilePath { get; }
	}

	/// <summary>The paths of a document-management entry.</summary>
	public interface IDMSDocumentPaths
	{
		string RemoteFilePath { get; }
	}
}

namespace Mirilix.PDF.Dependencies.DocComponents
{
	/// <summary>Makes the components of a document opened from a document source.</summary>
	public interface IDocComponentFactory
	{
	}
}
