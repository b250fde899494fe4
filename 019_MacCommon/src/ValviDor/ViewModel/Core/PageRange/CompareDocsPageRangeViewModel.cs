using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Mirilix.Core.Localization.Properties;
using Mirilix.PDF.Util;
using ValviDor.Model.PDF.Core;
using PlatformCommon;

namespace ValviDor.ViewModel.Core.PageRange
{
    /// <summary>
    /// The pages of one document of a comparison: all, the current one or a custom range, worked
    /// out by PlatformCommon's PageRangeViewModel for the chosen document's page count. The label
    /// shows the pages chosen (empty while the choice is not valid); the custom field shows only
    /// for a custom range and suggests the whole document.
    /// </summary>
    public class CompareDocsPageRangeViewModel : INotifyPropertyChanged
    {
        private readonly CompareDocsServiceAPI _api;
        private readonly PageRangeViewModel _pageRange;
        private string _fileName;

        public CompareDocsPageRangeViewModel(CompareDocsServiceAPI pApi, int pActivePageIndex, string pDocumentFilePath)
        {
            _api = pApi;
            _pageRange = new PageRangeViewModel(pApi.GetPageCount(pDocumentFilePath));
            _pageRange.CurrentPageIndex = pActivePageIndex;
            PageRangeOptions = new ObservableCollection<string> { Resources.StrAllPages, Resources.StrCurrentPage, Resources.StrCustom };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The document, by the name it is open under or by its path.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName == value)
                {
                    return;
                }
                _fileName = value;
                _pageRange.MaxPages = _api.GetPageCount(value);
                Notify(nameof(FileName));
                Notify(nameof(CustomPlaceholder));
                Notify(nameof(PageRangeLabel));
            }
        }

        public ObservableCollection<string> PageRangeOptions { get; private set; }

        public string PageRangeSelected
        {
            get { return PageRangeOptions[RangeTypeToOption(_pageRange.RangeType)]; }
            set
            {
                int option = PageRangeOptions.IndexOf(value);
                if (option < 0)
                {
                    return;
                }
                _pageRange.RangeType = option == 0 ? PageRangeViewModel.RangeTypeEnum.All
                    : option == 1 ? PageRangeViewModel.RangeTypeEnum.Current
                    : PageRangeViewModel.RangeTypeEnum.Custom;
                Notify(nameof(PageRangeSelected));
                Notify(nameof(CustomHidden));
                Notify(nameof(PageRangeLabel));
            }
        }

        public bool CustomHidden => _pageRange.RangeType != PageRangeViewModel.RangeTypeEnum.Custom;

        public string CustomLabel
        {
            get { return _pageRange.CustomRange; }
            set
            {
                _pageRange.CustomRange = value;
                Notify(nameof(CustomLabel));
                Notify(nameof(PageRangeLabel));
            }
        }

        public string CustomPlaceholder => _pageRange.MaxPages > 1 ? "1-" + _pageRange.MaxPages : "1";

        public string PageRangeLabel => IsValid ? PDFUtil.ParsePageListToRanges(PageIndexes) : string.Empty;

        public bool IsValid => _pageRange.ComputePageRange();

        /// <summary>
        /// The zero-based indexes of the pages chosen.
        /// </summary>
        public List<int> PageIndexes
        {
            get
            {
                _pageRange.ComputePageRange();
                return _pageRange.PageIndexList;
            }
        }

        private static int RangeTypeToOption(PageRangeViewModel.RangeTypeEnum pRangeType)
        {
            return pRangeType == PageRangeViewModel.RangeTypeEnum.All ? 0 : pRangeType == PageRangeViewModel.RangeTypeEnum.Current ? 1 : 2;
        }

        private void Notify(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
    }
}
