using Mirilix.Framework.Views;
using ValviDor.Model.Core.Interfaces.ApplicationModels;

namespace ValviDor.Model.Core
{
    /// <summary>
    /// An open document as the measurement view models see it: its page count, its active page
    /// and each page's saved scale, read from the document context each time they are asked for.
    /// </summary>
    public class DocumentContextModel : IDocumentContextModel
    {
        private readonly IDocumentContext _documentContext;

        public DocumentContextModel(IDocumentContext pDocumentContext)
        {
            _documentContext = pDocumentContext;
        }

        public int PageCount => _documentContext.Document == null ? 0 : _documentContext.Document.Pages.Count;

        /// <summary>
        /// Null while the context has no active page.
        /// </summary>
        public IPageModel ActivePageModel
        {
            get
            {
                var page = _documentContext.ActivePage;
                if (page == null) { return null; }
                return new PageModel(page, _documentContext.Document.Pages.IndexOf(page));
            }
        }

        public IPageModel GetPageModel(int pIndex)
        {
            return new PageModel(_documentContext.Document.Pages[pIndex], pIndex);
        }
    }
}
