using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using PlatformCommon.Support.HeaderFooter;

namespace PlatformCommon.HeaderFooter
{
    /// <summary>
    /// The page of the document item that the header/footer preview shows, the header/footer
    /// drawn on it, and the commands that page through the document's pages.
    /// </summary>
    public class DocumentPreviewViewModel : BaseViewModel
    {
        private PageRangeDocItem _docItem;
        private int _currentPageIndex;
        private HeaderFooterItem _currentHeaderFooter;
        private bool _fitContentInMargins;

        public DocumentPreviewViewModel()
        {
            FirstPageCommand = new RelayCommand(obj => CurrentPageIndex = 0, obj => CurrentPageIndex > 0, this);
            PreviousPageCommand = new RelayCommand(obj => CurrentPageIndex--, obj => CurrentPageIndex > 0, this);
            NextPageCommand = new RelayCommand(obj => CurrentPageIndex++, obj => CurrentPageIndex < PageCount - 1, this);
            LastPageCommand = new RelayCommand(obj => CurrentPageIndex = PageCount - 1, obj => CurrentPageIndex < PageCount - 1, this);
        }

        public ICommand FirstPageCommand { get; private set; }
        public ICommand PreviousPageCommand { get; private set; }
        public ICommand NextPageCommand { get; private set; }
        public ICommand LastPageCommand { get; private set; }

        public PageRangeDocItem DocItem
        {
            get { return _docItem; }
            set { _docItem = value; NotifyPropertyChanged("DocItem"); }
        }

        /// <summary>
        /// Index of the shown page among the document's pages. An index outside them (such as
        /// the -1 of a page label that was not found) is refused, and the change still told, so
        /// the page field shows the shown page again.
        /// </summary>
        public int CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set
            {
                if (value >= 0 && (_docItem == null || value < PageCount))
                    _currentPageIndex = value;
                NotifyPropertyChanged("CurrentPageIndex");
            }
        }

        public HeaderFooterItem CurrentHeaderFooter
        {
            get { return _currentHeaderFooter; }
            set { _currentHeaderFooter = value; NotifyPropertyChanged("CurrentHeaderFooter"); }
        }

        public bool FitContentInMargins
        {
            get { return _fitContentInMargins; }
            set { _fitContentInMargins = value; NotifyPropertyChanged("FitContentInMargins"); }
        }

        private int PageCount
        {
            get { return _docItem == null ? 0 : _docItem.Document.Pages.Count; }
        }
    }
}
