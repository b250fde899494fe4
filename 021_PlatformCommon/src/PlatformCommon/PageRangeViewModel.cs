/*
 * Turns a page range choice (all pages, a typed custom range, the current page or a selection)
 * into a list of zero-based page indexes and a validity flag. Every setter that can change the
 * result calls ComputePageRange, stores its outcome in PageRangeIsValid and raises a change
 * notification. PageIndexList is replaced only when a range is valid, or emptied when a custom
 * range is blank.
 */
using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;
using Mirilix.PDF;

namespace PlatformCommon
{
    public class PageRangeViewModel : BaseViewModel
    {
        public enum RangeTypeEnum
        {
            All = 0,
            Custom = 1,
            Current = 2,
            Selected = 3
        }

        private RangeTypeEnum _rangeType;
        private string _customRange;
        private bool _customRangeEnabled;
        private int _maxPages;
        private int _currentPage;
        private List<int> _pageIndexList;
        private List<int> _selectedPages;
        private bool _customRangeIsValid;

        /// <summary>
        /// The lists and the current page are set before MaxPages because its setter runs
        /// ComputePageRange, which reads them.
        /// </summary>
        public PageRangeViewModel(int pMaxPages)
        {
            _rangeType = RangeTypeEnum.All;
            _customRangeEnabled = false;
            _pageIndexList = new List<int>();
            _selectedPages = new List<int>();
            _currentPage = 1;
            MaxPages = pMaxPages;
        }

        public RangeTypeEnum RangeType
        {
            get
            {
                return _rangeType;
            }
            set
            {
                _rangeType = value;
                // Only the Custom choice enables the custom text field.
                CustomRangeEnabled = (_rangeType == RangeTypeEnum.Custom);
                PageRangeIsValid = ComputePageRange();
                NotifyPropertyChanged("RangeType");
            }
        }

        public string CustomRange
        {
            get
            {
                // A null custom range reads as empty, which ComputePageRange treats as invalid for
                // Custom.
                return (_customRange ?? string.Empty);
            }
            set
            {
                _customRange = value;
                PageRangeIsValid = ComputePageRange();
                NotifyPropertyChanged("CustomRange");
            }
        }

        public bool CustomRangeEnabled
        {
            get
            {
                return _customRangeEnabled;
            }
            set
            {
                _customRangeEnabled = value;
                NotifyPropertyChanged("CustomRangeEnabled");
            }
        }

        public int MaxPages
        {
            get
            {
                return _maxPages;
            }
            set
            {
                _maxPages = value;
                PageRangeIsValid = ComputePageRange();
                NotifyPropertyChanged("MaxPages");
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                return _currentPage;
            }

            set
            {
                _currentPage = value;
                PageRangeIsValid = ComputePageRange();
                NotifyPropertyChanged("CurrentPageIndex");
            }
        }

        // Zero based index
        public List<int> PageIndexList
        {
            get
            {
                return _pageIndexList;
            }

            set
            {
                _pageIndexList = value;
                NotifyPropertyChanged("PageIndexList");
            }
        }

        public List<int> SelectedPages
        {
            get { return _selectedPages; }
            set
            {
                _selectedPages = value;
                // Selecting more than one page switches the range type, and that setter
                // recomputes; otherwise the current type is recomputed here.
                if (_selectedPages.Count > 1)
                    RangeType = RangeTypeEnum.Selected;
                else
                    PageRangeIsValid = ComputePageRange();

                NotifyPropertyChanged("SelectedPages");
            }
        }

        public bool PageRangeIsValid
        {
            get
            {
                return _customRangeIsValid;
            }
            set
            {
                _customRangeIsValid = value;
                NotifyPropertyChanged("PageRangeIsValid");
            }
        }

        /// <summary>
        /// Returns false without touching PageIndexList for any negative index, any index at or
        /// past MaxPages, or an empty list, so the previous list stays. For example, with MaxPages
        /// 10, a parsed custom list of 3 and 10 becomes indexes 2 and 9 and passes, while 11
        /// becomes 10 and fails.
        /// </summary>
        public bool ComputePageRange()
        {
            if (CustomRange.Length == 0 && RangeType == RangeTypeEnum.Custom)
            {
                PageIndexList = new List<int>();
                return false;
            }

            List<int> list = new List<int>();
            switch (RangeType)
            {
                case RangeTypeEnum.All:
                    // All the pages, so just add the numbers into the list
                    for (int i = 0; i < MaxPages; i++)
                        list.Add(i);
                    break;
                case RangeTypeEnum.Custom:
                    list = PlatformCommonUtilities.GetListFromPageRange(CustomRange);
                    // Each parsed number is decremented, so 1 becomes index 0 and a 0 becomes -1,
                    // which fails the check below.
                    PlatformCommonUtilities.SortAndRemoveDups(ref list);
                    // Shift zero index down
                    for (int i = 0; i < list.Count; i++)
                        list[i] -= 1;
                    break;
                case RangeTypeEnum.Current:
                    // Used as is, without decrementing; it starts at 1.
                    list.Add(CurrentPageIndex);
                    break;
                case RangeTypeEnum.Selected:
                    list.AddRange(SelectedPages);
                    break;
            }

            int maxCount = 0;
            foreach (int pageNumber in list)
            {
                // Return false on an unverified thumbnail index
                if (pageNumber < 0)
                    return false;

                // Find the maximum, to detect later if this thumbnail index is too large for the document
                if (pageNumber >= maxCount)
                    maxCount = pageNumber;
            }

            // Checking only the largest index against MaxPages covers every entry.
            if (list.Count > 0 && maxCount < MaxPages)
            {
                PageIndexList = list;
                return true;
            }
            return false;
        }
    }
}
