/*
 * Keeps a column's choice items in an observable collection. The add, modify, delete, import and
 * sort commands change that collection in place, so a bound table follows each change. Add and
 * modify both open one modal edit dialog that works on the item itself. A new item joins the list
 * only after OK. An item saved as default clears the flag on all the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.Model.Core.Interfaces;
using ValviDor.ViewModel.Core.Interfaces;
using CoreResources = Mirilix.Core.Localization.Properties.Resources;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options of a choice column: its items (added and modified in their own dialog, deleted,
    /// imported from a text file one item a line, reordered and sorted by a column of the table),
    /// whether text other than the items is allowed, and how the items' numbers are shown. One item
    /// at most is the default.
    /// </summary>
    public class CreateCustomColumnChoiceViewModel : ViewModel, ICustomColumnViewModel, INotifyPropertyChanged
    {
        private readonly List<IAutoCompleteDropdownItem> _subjects;
        private readonly IFileDialogService _fileDialogService;
        private ChoiceItem _selectedChoiceItem;
        private bool _allowCustomText;
        /// <summary>
        /// Holds the title of the column last sorted ascending, or null; this is what lets a second
        /// click on the same column sort descending.
        /// </summary>
        private string _sortedColumn;

        #region Instancing methods
        public CreateCustomColumnChoiceViewModel(IEnumerable<IAutoCompleteDropdownItem> pSubjects, IFileDialogService pFileDialogService)
        {
            _subjects = pSubjects.ToList();
            _fileDialogService = pFileDialogService;
            ChoiceItems = new ObservableCollection<ChoiceItem>();
            NumericViewModel = new NumericPropertiesViewModel(false);

            // A fresh item with empty text and subject is built for each add; if the dialog is
            // cancelled, the item is simply dropped.
            AddCommand = new RelayCommand(pArgs => Edit(new ChoiceItem(string.Empty, string.Empty), true));
            ModifyCommand = new RelayCommand(pArgs => Edit(SelectedChoiceItem, false), pArgs => SelectedChoiceItem != null);
            DeleteCommand = new RelayCommand(pArgs => ChoiceItems.Remove(SelectedChoiceItem), pArgs => SelectedChoiceItem != null);
            // Disabled when no file dialog service was given, which keeps Import from being
            // reached with a null service.
            ImportCommand = new RelayCommand(pArgs => Import(), pArgs => _fileDialogService != null);
            SortCommand = new RelayCommand(pArgs => Sort(pArgs as string));
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public ObservableCollection<ChoiceItem> ChoiceItems { get; private set; }

        public ChoiceItem SelectedChoiceItem
        {
            get { return _selectedChoiceItem; }
            set
            {
                if (_selectedChoiceItem == value) { return; }
                _selectedChoiceItem = value;
                OnPropertyChanged(nameof(SelectedChoiceItem));
            }
        }

        public bool AllowCustomText
        {
            get { return _allowCustomText; }
            set
            {
                if (_allowCustomText == value) { return; }
                _allowCustomText = value;
                OnPropertyChanged(nameof(AllowCustomText));
            }
        }

        public NumericPropertiesViewModel NumericViewModel { get; private set; }

        public ICommand AddCommand { get; private set; }

        public ICommand ModifyCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand ImportCommand { get; private set; }

        /// <summary>
        /// Sorts the items by the table column whose title is the parameter; the same column again
        /// reverses the order.
        /// </summary>
        public ICommand SortCommand { get; private set; }
        #endregion

        #region Public methods
        public override string ToString()
        {
            return Resources.StrChoice;
        }
        #endregion

        #region Private methods
        private void Edit(ChoiceItem pItem, bool pIsNew)
        {
            var oDialog = new AddModifyChoiceItemViewModel(pItem, _subjects);
            DialogService.ShowModal(oDialog, pClosed =>
            {
                if (pClosed.Result != BBDialogResult.OK) { return; }
                // Only new items are added here; a modified item is already in the list, and the
                // dialog has already written its fields.
                if (pIsNew) { ChoiceItems.Add(pItem); }
                if (pItem.Default)
                {
                    // Keeps at most one default: saving item B as default clears the flag on item
                    // A if A had it.
                    foreach (var oOther in ChoiceItems.Where(pOther => pOther != pItem)) { oOther.Default = false; }
                }
                SelectedChoiceItem = pItem;
            });
        }

        private async void Import()
        {
            var oResult = await _fileDialogService.ShowOpenFileDialog(new[] { "txt" }, false);
            // A missing result, a cancel or an empty selection ends the import with nothing added;
            // only the first chosen path is read.
            if (oResult == null || !oResult.OK || oResult.FilePaths == null || oResult.FilePaths.Count == 0) { return; }

            foreach (var sLine in File.ReadAllLines(oResult.FilePaths[0]))
            {
                // Blank lines are skipped and the rest trimmed, so lines "a", "" and "  b " give
                // the items "a" and "b" with empty subjects; duplicates are added as they come.
                if (!string.IsNullOrWhiteSpace(sLine))
                {
                    ChoiceItems.Add(new ChoiceItem(sLine.Trim(), string.Empty));
                }
            }
        }

        private void Sort(string pColumnTitle)
        {
            Func<ChoiceItem, object> oKey;
            // Maps the clicked column's title to a sort key; any other title leaves the list
            // unchanged.
            if (pColumnTitle == CoreResources.StrItem) { oKey = pItem => pItem.Item; }
            else if (pColumnTitle == CoreResources.StrSubject) { oKey = pItem => pItem.Subject; }
            else if (pColumnTitle == CoreResources.StrFieldNumber) { oKey = pItem => pItem.HasNumericValue ? (object)pItem.NumericValue : null; }
            else if (pColumnTitle == CoreResources.StrDefault) { oKey = pItem => pItem.Default; }
            else { return; }

            // A first click on Item sorts ascending and remembers Item; a second click sorts
            // descending and forgets it, so a third click sorts ascending again.
            bool bDescending = _sortedColumn == pColumnTitle;
            _sortedColumn = bDescending ? null : pColumnTitle;
            var aSorted = (bDescending ? ChoiceItems.OrderByDescending(oKey) : ChoiceItems.OrderBy(oKey)).ToList();
            // The collection is cleared and refilled instead of replaced, so bindings to
            // ChoiceItems keep the same instance.
            ChoiceItems.Clear();
            foreach (var oItem in aSorted) { ChoiceItems.Add(oItem); }
        }

        private void OnPropertyChanged(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
