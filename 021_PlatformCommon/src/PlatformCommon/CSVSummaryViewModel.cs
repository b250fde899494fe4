/*
 * Holds the options for exporting a markup summary to CSV, and runs the export. The constructor
 * loads every option from the shared APreferences.Keg store, and a view binds to the notifying
 * properties. CreateSummary then asks the dialog service for a target path, copies the options
 * onto a CSVSummarizer and writes the file. Options are saved back to preferences only after a
 * path has been chosen and the export has returned, so a cancelled dialog leaves the stored
 * preferences unchanged.
 */
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Platform.Common;

using Mirilix.PDF;

namespace PlatformCommon
{
  public class CSVSummaryViewModel : BaseViewModel
  {
    public CSVSummaryViewModel(ISummaryDialogService service)
    {
      _dialogService = service;
      // Preferences are read after the dialog service is stored, so every option property starts
      // from its stored value and its setter runs during construction.
      ReadPreferences();
    }

    public int CurrentPageCount
    {
      get { return _currentPageCount; }
      // Like every setter here, it stores the value and notifies without comparing against the old
      // value, so assigning the same value still calls NotifyPropertyChanged.
      set
      {
        _currentPageCount = value;
        NotifyPropertyChanged("CurrentPageCount");
      }
    }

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
    /// Passed unchanged to the summarizer as its page list. It is never loaded from or saved to
    /// preferences, so it stays null until a caller assigns it.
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

    public bool ExcludeFilteredMarkups
    {
      get { return _excludeFilteredMarkups; }
      set
      {
        _excludeFilteredMarkups = value;
        NotifyPropertyChanged("ExcludeFilteredMarkups");
      }
    }

    public bool ExcludeHiddenColumns
    {
      get { return _excludeHiddenColumns; }
      set
      {
        _excludeHiddenColumns = value;
        NotifyPropertyChanged("ExcludeHiddenColumns");
      }
    }

    public bool FormatNumbers
    {
      get { return _formatNumbers; }
      set
      {
        _formatNumbers = value;
        NotifyPropertyChanged("FormatNumbers");
      }
    }

    public bool IncludeColumnHeaders
    {
      get { return _includeColumnsHeaders; }
      set
      {
        _includeColumnsHeaders = value;
        NotifyPropertyChanged("IncludeColumnHeaders");
      }
    }

    public bool IncludeIDColumns
    {
      get { return _includeIDColumns; }
      set
      {
        _includeIDColumns = value;
        NotifyPropertyChanged("IncludeIDColumns");
      }
    }

    public bool OpenFileAfterCreation
    {
      get { return _openAfterCreation; }
      set
      {
        _openAfterCreation = value;
        NotifyPropertyChanged("OpenFileAfterCreation");
      }
    }

    public bool IncludeMeasurementUnits
    {
      get { return _includeMeasurementUnits; }
      set
      {
        _includeMeasurementUnits = value;
        NotifyPropertyChanged("IncludeMeasurementUnits");
      }
    }

    public ASummarizer.IncludeTotalsEnum Include
    {
      get { return _include; }
      set
      {
        _include = value;
        NotifyPropertyChanged("Include");
      }
    }

    /// <summary>
    /// The index is cast straight to the enum without a range check, so it must match an underlying
    /// value of IncludeTotalsEnum; index 2 selects the member whose value is 2.
    /// </summary>
    public void SetIncludeValueFromIndex(int pIndex)
    {
      Include = (ASummarizer.IncludeTotalsEnum)pIndex;
    }

    /// <summary>
    /// Besides running from the constructor, it can be called again; each call overwrites any
    /// unsaved edits with the stored values.
    /// </summary>
    public void ReadPreferences()
    {
      ExcludeFilteredMarkups = APreferences.Keg.MarkupSummaryExcludeFilteredMarkups;
      ExcludeHiddenColumns = APreferences.Keg.MarkupSummaryExcludeHiddenColumns;
      OpenFileAfterCreation = APreferences.Keg.MarkupSummaryOpenFile;
      FormatNumbers = APreferences.Keg.MarkupSummaryFormatNumbers;
      IncludeColumnHeaders = APreferences.Keg.MarkupSummaryIncludeColHeaders;
      IncludeIDColumns = APreferences.Keg.MarkupSummaryIncludeIDColumns;
      IncludeMeasurementUnits = APreferences.Keg.MarkupSummaryIncludeMeasurementUnits;
      // The totals style is stored as an int, so it goes through the index cast. WritePreferences
      // stores (int)_include, which makes the two a round trip.
      SetIncludeValueFromIndex(APreferences.Keg.MarkupSummaryIncludeTotalsStyle);
    }

    public void WritePreferences()
    {
      APreferences.Keg.MarkupSummaryExcludeFilteredMarkups = ExcludeFilteredMarkups;
      APreferences.Keg.MarkupSummaryExcludeHiddenColumns = ExcludeHiddenColumns;
      APreferences.Keg.MarkupSummaryOpenFile = OpenFileAfterCreation;
      APreferences.Keg.MarkupSummaryFormatNumbers = FormatNumbers;
      APreferences.Keg.MarkupSummaryIncludeColHeaders = IncludeColumnHeaders;
      APreferences.Keg.MarkupSummaryIncludeIDColumns = IncludeIDColumns;
      APreferences.Keg.MarkupSummaryIncludeMeasurementUnits = IncludeMeasurementUnits;
      APreferences.Keg.MarkupSummaryIncludeTotalsStyle = (int)_include;
    }

    public void CreateSummary()
    {
      Mirilix.Framework.Views.IDocumentContext pDocumentEntity = AApplicationBase.Core.ActiveDocumentContext;
      // With no active document there is nothing to summarize, so the method returns without
      // showing a dialog or touching preferences.
      if (pDocumentEntity == null)
      {
        return;
      }

      // The suggested save name is the document's local file name without its extension; for
      // example, 'Plan.pdf' suggests 'Plan'.
      string fileName = Path.GetFileNameWithoutExtension(pDocumentEntity.Document.LocalFileName);

      string path;
      // Everything below runs only when the dialog returns true, and path is only used in that
      // case.
      if (_dialogService.ShowSaveAsDialog(fileName, new[] { "csv" }, out path))
      {
        var s = new CSVSummarizer(path);

        s.FormatNumbers           = FormatNumbers;
        s.IncludeColumnHeaders    = IncludeColumnHeaders;
        s.IncludeIDColumns        = IncludeIDColumns;
        s.IncludeTotals           = Include;
        s.IncludeMeasurementUnits = IncludeMeasurementUnits;
        s.Pages                   = PagesToSummarize;
        s.OpenFile                = OpenFileAfterCreation;
        s.ExcludeHiddenColumns    = ExcludeHiddenColumns;
        s.ExcludeFilteredMarkups  = ExcludeFilteredMarkups;
        // All options are assigned before this call so the export uses them. If it throws,
        // WritePreferences below is skipped and the stored preferences stay as they were.
        s.CreateSummary();

        WritePreferences();
      }
    }

    private int _currentPageCount;
    private int _currentPageIndex;
    private List<int> _pagesToSummarize;

    private bool _excludeFilteredMarkups;
    private bool _excludeHiddenColumns;
    private bool _formatNumbers;
    private bool _includeColumnsHeaders;
    private bool _includeIDColumns;
    private bool _openAfterCreation;
    private bool _includeMeasurementUnits;
    private ASummarizer.IncludeTotalsEnum _include;

    private ISummaryDialogService _dialogService;
  }
}
