using System.Linq;
using PlatformCommon.Input.Measurement;
using ValviDor.Model.Core.Interfaces.ApplicationModels;

namespace ValviDor.Tests.Measurements
{
    /// <summary>A three-page document whose second page is active; each page keeps the scale set on it.</summary>
    class ThreePageDocumentModel : IDocumentContextModel
    {
        public class PageModel : IPageModel
        {
            public int Index { get; set; }
            public Scale XScale { get; set; }
        }

        public PageModel[] Pages = Enumerable.Range(0, 3).Select(i => new PageModel { Index = i }).ToArray();
        public int PageCount => Pages.Length;
        public IPageModel ActivePageModel => Pages[1];
        public IPageModel GetPageModel(int pIndex) => Pages[pIndex];
    }
}
