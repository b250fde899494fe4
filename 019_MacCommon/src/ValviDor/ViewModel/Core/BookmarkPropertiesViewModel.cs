/*
 * Holds the bookmark's title, color, bold flag and italic flag behind properties. Each setter
 * ignores a value equal to the current one; otherwise it stores the value, raises the matching Set
 * flag and notifies the view. A Set flag stays true once its field has changed, even if the value
 * is later changed back to the original. Bold and italic share the single AreFlagsSet flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// The bookmark properties dialog. It starts with the values the selected bookmarks share;
    /// a value changed in the dialog is marked as set. OK closes with BBDialogResult.OK, Cancel
    /// (or closing the window) with BBDialogResult.Cancel.
    /// </summary>
    public class BookmarkPropertiesViewModel : WindowViewModel, IBookmarkPropertiesViewModel
    {
        private string _bookmarkTitle;
        private BBColor _color;
        private bool _isBold;
        private bool _isItalic;

        #region Instancing methods
        /// <summary>
        /// The backing fields are written directly, so the starting values raise no notification
        /// and leave every Set flag false.
        /// </summary>
        public BookmarkPropertiesViewModel(string pTitle, BBColor pColor, bool pIsBold, bool pIsItalic)
        {
            _bookmarkTitle = pTitle;
            _color = pColor;
            _isBold = pIsBold;
            _isItalic = pIsItalic;

            // Both commands only close the window with a result; neither copies the values
            // anywhere, so they stay on this object's properties.
            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
            // No default bookmark style is kept anywhere, so there is nothing to set it as.
            SetAsDefaultCommand = new RelayCommand(pArgs => { }, pArgs => CanSetAsDefault);
        }
        #endregion

        #region Properties
        public string BookmarkTitle
        {
            get { return _bookmarkTitle; }
            set
            {
                if (_bookmarkTitle == value) { return; }
                _bookmarkTitle = value;
                IsTitleSet = true;
                OnPropertyChanged(nameof(BookmarkTitle));
            }
        }

        public BBColor Color
        {
            get { return _color; }
            set
            {
                if (_color.Equals(value)) { return; }
                _color = value;
                IsColorSet = true;
                OnPropertyChanged(nameof(Color));
            }
        }

        public bool IsBold
        {
            get { return _isBold; }
            set
            {
                if (_isBold == value) { return; }
                _isBold = value;
                // IsItalic sets the same flag, so changing either style marks both as set.
                AreFlagsSet = true;
                OnPropertyChanged(nameof(IsBold));
            }
        }

        public bool IsItalic
        {
            get { return _isItalic; }
            set
            {
                if (_isItalic == value) { return; }
                _isItalic = value;
                AreFlagsSet = true;
                OnPropertyChanged(nameof(IsItalic));
            }
        }

        public bool IsTitleSet { get; private set; }

        public bool IsColorSet { get; private set; }

        public bool AreFlagsSet { get; private set; }

        /// <summary>
        /// Always false, which keeps SetAsDefaultCommand disabled.
        /// </summary>
        public bool CanSetAsDefault
        {
            get { return false; }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand SetAsDefaultCommand { get; private set; }
        #endregion

        #region Private methods
        #endregion
    }
}
