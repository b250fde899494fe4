// Stand-in for the PDF engine: DocCatalog, the document's catalog (its page tree and document-level lists).
namespace Mirilix.PDF
{
	public partial class DocCatalog
	{
		public DocCatalog (Document pDocument)
		{
			Document = pDocument;
			Pages = new Pages (pDocument);
		}

		public Document Document { get; }
		public Pages Pages { get; }
		public PageLayoutEnum PageLayout { get; set; } = PageLayoutEnum.SinglePage;
		/// <summary>The bookmarks; null until one is made.</summary>
		public Mirilix.PDF.Outlines.Outline Outline { get; private set; }
		public Mirilix.PDF.Outlines.Outline CreateOutline () => Outline ??= new Mirilix.PDF.Outlines.Outline ();
	}
}
