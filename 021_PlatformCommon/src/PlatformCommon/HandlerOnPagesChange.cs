/*
 * Page change callback, given the document context, a page index and whether to change the active
 * page.
 */
using Mirilix.Framework.Views;

namespace PlatformCommon
{
	public delegate void HandlerOnPagesChange(IDocumentContext pDocumentContext, int pPageIndex, bool pChangeActivePage);
}
