// Stand-in for the PDF engine: DocCatalog, the document's catalog (its page tree and document-level lists).
namespace Mirilix.PDF
{
	public class DocCatalog
	{
		public DocCatalog (Document pDocument)
		{
			Document = pDocument;
			Pages = new PageCollection (pDocument);
		}

		public Document Document { get; }
		public PageCollection Pages { get; }
		public PageLayoutEnum PageLayout { get; set; } = PageLayoutEnum.SinglePage;
	}
}
