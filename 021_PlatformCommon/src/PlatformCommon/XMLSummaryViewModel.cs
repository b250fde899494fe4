using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Framework.Views;
using Mirilix.PDF.Columns;
using Platform.Common;

namespace PlatformCommon
{
    /// <summary>
    /// Holds the summary dialog's choices and hands them to an XMLSummarizer. The options are
    /// loaded from preferences on construction.
    /// </summary>
    public class XMLSummaryViewModel : BaseViewModel
    {
        #region Fields
        int _currentPageCount;
        int _currentPageIndex;

        List<int> _pagesToSummarize;

        /// <summary>
        /// Tells whether or not to exclude filtered markups
        /// </summary>
        bool _excludeFilteredMarkups;

        /// <summary>
        /// Tells whether or not to exclude hiden columns
        /// </summary>
        bool _excludeHiddenColumns;

        /// <summary>
        /// Tells whether or not we should format numbers
        /// </summary>
        bool _formatNumbers;

        /// <summary>
        /// Tells whether or not we should include measurement units
        /// </summary>
        bool _includeMeasurementUnits;

        #region Delimiters

        /// <summary>
        /// Tells whether to include total
        /// </summary>
        ASummarizer.IncludeTotalsEnum _include;
        #endregion

        /// <summary>
        /// The dialog service used to pick the output file
        /// </summary>
        ISummaryDialogService _dialogService;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of the markup summary view
        /// </summary> 
        public XMLSummaryViewModel(ISummaryDialogService service)
        {
            _dialogService = service;
            // Preferences are read in the constructor so the dialog opens with the last saved
            // choices.
            ReadPreferences();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the current page count
        /// </summary>
        public int CurrentPageCount
        {
            get { return _currentPageCount; }
            set
            {
                _currentPageCount = value;
                NotifyPropertyChanged("CurrentPageCount");
            }
        }

        /// <summary>
        /// Gets the current page index
        /// </summary>
        public int CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set
            {
                _currentPageIndex = value;
                NotifyPropertyChanged("CurrentPageIndex");
            }
        }
        /// <summary>
        /// Gets/sets the pages to summarize
        /// </summary>
        public List<int> PagesToSummarize
        {
            get { return _pagesToSummarize; }
            set
            {
                _pagesToSummarize = value;
                NotifyPropertyChanged("PagesToSummarize");
            }
        }

        /// <summary>
        /// Gets/sets whether or not to exclude filtered markups
        /// </summary>
        public bool ExcludeFilteredMarkups
        {
            get { return _excludeFilteredMarkups; }
            set
            {
                _excludeFilteredMarkups = value;
                NotifyPropertyChanged("ExcludeFilteredMarkups");
            }
        }

        /// <summary>
        /// Gets/sets whether or not to exclude hidden columns
        /// </summary>
        public bool ExcludeHiddenColumns
        {
            get { return _excludeHiddenColumns; }
            set
            {
                _excludeHiddenColumns = value;
                NotifyPropertyChanged("ExcludeHiddenColumns");
            }
        }

        /// <summary>
        /// Gets/sets whether to format numbers
        /// </summary>
        public bool FormatNumbers
        {
            get { return _formatNumbers; }
            set
            {
                _formatNumbers = value;
                NotifyPropertyChanged("FormatNumbers");
            }
        }

        /// <summary>
        /// Gets/sets whether to include measurement units
        /// </summary>
        public bool IncludeMeasurementUnits
        {
            get { return _includeMeasurementUnits; }
            set
            {
                _includeMeasurementUnits = value;
                NotifyPropertyChanged("IncludeMeasurementUnits");
            }
        }

        /// <summary>
        /// Gets/sets whether to include totals
        /// </summary>
        public ASummarizer.IncludeTotalsEnum Include
        {
            get { return _include; }
            set
            {
                _include = value;
                NotifyPropertyChanged("Include");
            }
        }
        #endregion

        #region methods
        public void SetIncludeValueFromIndex(int pIndex)
        {
            // The index is cast straight to the enum, so the stored preference order must match
            // the enum's declared order. Out-of-range values are not rejected.
            this.Include = (ASummarizer.IncludeTotalsEnum)pIndex;
        }
        /// <summary>
        /// Reads the preferences
        /// </summary>
        public void ReadPreferences()
        {
            this.ExcludeFilteredMarkups = Mirilix.PDF.APreferences.Keg.MarkupSummaryExcludeFilteredMarkups;
            this.ExcludeHiddenColumns = Mirilix.PDF.APreferences.Keg.MarkupSummaryExcludeHiddenColumns;
            this.FormatNumbers = Mirilix.PDF.APreferences.Keg.MarkupSummaryFormatNumbers;
            this.IncludeMeasurementUnits = Mirilix.PDF.APreferences.Keg.MarkupSummaryIncludeMeasurementUnits;
            this.SetIncludeValueFromIndex(Mirilix.PDF.APreferences.Keg.MarkupSummaryIncludeTotalsStyle);
        }

        /// <summary>
        /// Writes out the preferences
        /// </summary>
        public void WritePreferences()
        {
            Mirilix.PDF.APreferences.Keg.MarkupSummaryExcludeFilteredMarkups = this.ExcludeFilteredMarkups;
            Mirilix.PDF.APreferences.Keg.MarkupSummaryExcludeHiddenColumns = this.ExcludeHiddenColumns;
            Mirilix.PDF.APreferences.Keg.MarkupSummaryFormatNumbers = this.FormatNumbers;
            Mirilix.PDF.APreferences.Keg.MarkupSummaryIncludeMeasurementUnits = this.IncludeMeasurementUnits;
            // The total style is saved as an int, matching the index read back in
            // SetIncludeValueFromIndex.
            Mirilix.PDF.APreferences.Keg.MarkupSummaryIncludeTotalsStyle = (int)this._include;
        }

        /// <summary>
        /// Creates the summary
        /// </summary>
        public void CreateSummary()
        {
            // With no active document, nothing happens and nothing is saved.
            Mirilix.Framework.Views.IDocumentContext model = AApplicationBase.Core.ActiveDocumentContext;
            if (model == null)
            {
                return;
            }

            String sDefaultFileName = System.IO.Path.GetFileNameWithoutExtension(model.Document.LocalFileName);


            string oFileName;

            // If the save dialog is cancelled, the preferences stay unchanged.
            if (!this._dialogService.ShowSaveAsDialog(sDefaultFileName, new String[] { "xml" }, out oFileName))
            {
                return;
            }

            //Create the measurements
            XMLSummarizer oSummarizer = new XMLSummarizer(oFileName);
            oSummarizer.FormatNumbers = this.FormatNumbers;
            oSummarizer.IncludeTotals = this.Include;
            // PagesToSummarize is passed by reference and never set here. It must be set before
            // this call, or the summarizer's page checks fail on null.
            oSummarizer.Pages = this.PagesToSummarize;
            oSummarizer.ExcludeHiddenColumns = this.ExcludeHiddenColumns;
            oSummarizer.ExcludeFilteredMarkups = this.ExcludeFilteredMarkups;
            oSummarizer.IncludeMeasurementUnits = this.IncludeMeasurementUnits;

            oSummarizer.CreateSummary();
            // Preferences are saved only after a summary run is started.
            this.WritePreferences();
        }
        #endregion
    }
}
