/*
 * Mac document context that chooses the starting page layout from the document's pages and reports
 * no cursor position. Everything else comes from the base DocumentContext.
 */
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using PlatformCommon;

namespace Mac.Common
{
	public class MacDocumentContext : DocumentContext
	{
		public MacDocumentContext(IDocumentCanvasCore pDocumentCanvas, Document pDocument, PageLayoutEnum pDefaultPageLayout)
			: base(pDocumentCanvas, pDocument, pDefaultPageLayout)
		{
		}

		public override void SetDefaultPageMode()
		{
			bool singlePage = false;
			// One page at least 1008 units wide is enough to choose SinglePage. Fewer than two
			// pages also gives SinglePage. For example, two 612-wide pages give OneColumn.
			foreach (Page page in m_oDocument.DocCatalog.Pages)
			{
				if (page.Width >= 1008f)
				{
					singlePage = true;
					break;
				}
			}

			if (m_oDocument.DocCatalog.Pages.Count < 2)
				singlePage = true;

			m_ePageLayout = singlePage ? PageLayoutEnum.SinglePage : PageLayoutEnum.OneColumn;
		}

		public override BBPoint? GetCursorPosition()
		{
			return null;
		}
	}
}
