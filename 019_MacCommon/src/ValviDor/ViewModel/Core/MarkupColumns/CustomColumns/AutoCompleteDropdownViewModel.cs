using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The text of a field and the dropdown of terms offered while it is typed. The word being
    /// typed (the letters and digits just before CursorIndex; the whole text when the field takes
    /// one term) picks the terms that start with it, with the headers of their groups; choosing one
    /// puts the term in place of the word. The dropdown is open while typed text has matches.
    /// </summary>
    public class AutoCompleteDropdownViewModel<T> : INotifyPropertyChanged where T : class, IAutoCompleteDropdownItem
    {
        private readonly List<T> _terms;
        private readonly bool _wholeText;
        private string _stringValue = string.Empty;
        private int? _cursorIndex;
        private T _selectedItem;
        private bool _isOpen;

        #region Instancing methods
        /// <param name="pTerms">The terms offered, headers before their groups.</param>
        /// <param name="pWholeText">True when the whole text is one term (false: a term is a word of it).</param>
        public AutoCompleteDropdownViewModel(IEnumerable<T> pTerms, bool pWholeText)
        {
            _terms = pTerms.ToList();
            _wholeText = pWholeText;
            DropdownCollection = new ObservableCollection<T>();

            AddTermToExpressionCommand = new RelayCommand(pArgs => AddTerm(), pArgs => SelectedItem != null);
            MoveSelectedToNextItemCommand = new RelayCommand(pArgs => MoveSelected(1));
            MoveSelectedToPreviousItemCommand = new RelayCommand(pArgs => MoveSelected(-1));
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        /// <summary>
        /// The field's text; typing it (setting it) opens the dropdown on the terms that match.
        /// </summary>
        public string StringValue
        {
            get { return _stringValue; }
            set
            {
                value = value ?? string.Empty;
                if (_stringValue == value) { return; }
                _stringValue = value;
                _cursorIndex = null;
                OnPropertyChanged(nameof(StringValue));
                Filter();
            }
        }

        /// <summary>
        /// Where the typed word ends and a chosen term goes; the end of the text unless set.
        /// </summary>
        public int CursorIndex
        {
            get { return Math.Min(_cursorIndex ?? _stringValue.Length, _stringValue.Length); }
            set { _cursorIndex = Math.Max(0, value); }
        }

        public ObservableCollection<T> DropdownCollection { get; private set; }

        public T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value) { return; }
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            private set
            {
                if (_isOpen == value) { return; }
                _isOpen = value;
                OnPropertyChanged(nameof(IsOpen));
            }
        }

        /// <summary>
        /// The index just after the term chosen last.
        /// </summary>
        public int EndOfRecentlyAddedTermIndex { get; private set; }

        public ICommand AddTermToExpressionCommand { get; private set; }

        public ICommand MoveSelectedToNextItemCommand { get; private set; }

        public ICommand MoveSelectedToPreviousItemCommand { get; private set; }
        #endregion

        #region Public methods
        public void Hide()
        {
            IsOpen = false;
        }
        #endregion

        #region Private methods
        private int WordStart(int pEnd)
        {
            if (_wholeText) { return 0; }
            int iStart = pEnd;
            while (iStart > 0 && char.IsLetterOrDigit(_stringValue[iStart - 1])) { iStart--; }
            return iStart;
        }

        private void Filter()
        {
            int iEnd = CursorIndex;
            string sWord = _stringValue.Substring(WordStart(iEnd), iEnd - WordStart(iEnd));

            DropdownCollection.Clear();
            SelectedItem = null;
            if (sWord.Trim().Length > 0)
            {
                T oHeader = null;
                foreach (T oTerm in _terms)
                {
                    if (oTerm.IsHeader) { oHeader = oTerm; continue; }
                    if (oTerm.DisplayValue == null || !oTerm.DisplayValue.StartsWith(sWord, StringComparison.CurrentCultureIgnoreCase)) { continue; }
                    if (oHeader != null) { DropdownCollection.Add(oHeader); oHeader = null; }
                    DropdownCollection.Add(oTerm);
                }
            }
            IsOpen = DropdownCollection.Count > 0;
        }

        private void AddTerm()
        {
            int iEnd = CursorIndex;
            int iStart = WordStart(iEnd);
            string sTerm = SelectedItem.DisplayValue;

            _stringValue = _stringValue.Substring(0, iStart) + sTerm + _stringValue.Substring(iEnd);
            EndOfRecentlyAddedTermIndex = iStart + sTerm.Length;
            _cursorIndex = EndOfRecentlyAddedTermIndex;
            OnPropertyChanged(nameof(StringValue));
        }

        private void MoveSelected(int pStep)
        {
            int iIndex = SelectedItem == null ? (pStep > 0 ? -1 : DropdownCollection.Count) : DropdownCollection.IndexOf(SelectedItem);
            for (iIndex += pStep; iIndex >= 0 && iIndex < DropdownCollection.Count; iIndex += pStep)
            {
                if (!DropdownCollection[iIndex].IsHeader)
                {
                    SelectedItem = DropdownCollection[iIndex];
                    return;
                }
            }
        }

        private void OnPropertyChanged(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
