// Stand-in for the PDF engine: PhantomDocument, a document that holds markups on behalf of a real document.
namespace Mirilix.PDF
{
	public class PhantomDocument : Document
	{
		public PhantomDocument (Documents pDocuments, string pFileName, Document pRealDocument) : base (pDocuments, pFileName)
		{
			RealDocument = pRealDocument;
		}

		/// <summary>The document whose markups this one holds.</summary>
		public Document RealDocument { get; }
	}
}
