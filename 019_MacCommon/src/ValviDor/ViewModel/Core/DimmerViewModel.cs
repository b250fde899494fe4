using System;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.PDF;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// The page dimmer of one document context: whether pages are drawn dimmed and by how much.
    /// A change asks the document display to refresh, so the views draw the pages again.
    /// </summary>
    public class DimmerViewModel
    {
        private readonly PreferenceKeg _keg;
        private readonly Action _refreshDisplay;
        private bool _enabled;
        private int _dimPercent;

        #region Instancing methods
        public DimmerViewModel(PreferenceKeg pKeg, Action pRefreshDisplay)
        {
            _keg = pKeg;
            _refreshDisplay = pRefreshDisplay;
            MenuItemPressedCommand = new RelayCommand(pTitle =>
            {
                // A title not in MenuItemTexts chooses nothing.
                int index = Array.IndexOf(MenuItemTexts, pTitle as string);
                if (index >= 0) { SelectedMenuItemIndex = index; }
            });
        }
        #endregion

        #region Properties
        /// <summary>
        /// The titles of the dimmer button's menu items, one a dim level. No level is named, so the
        /// menu offers none.
        /// </summary>
        public static readonly string[] MenuItemTexts = new string[0];

        /// <summary>
        /// Chooses the menu item whose title it is given.
        /// </summary>
        public ICommand MenuItemPressedCommand { get; }

        /// <summary>
        /// The index in MenuItemTexts of the item chosen last, or -1 before any.
        /// </summary>
        public int SelectedMenuItemIndex { get; private set; } = -1;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) { return; }
                _enabled = value;
                _refreshDisplay?.Invoke();
            }
        }

        /// <summary>
        /// How strongly the pages are dimmed while the dimmer is on, in percent.
        /// </summary>
        public int DimPercent
        {
            get { return _dimPercent; }
            set
            {
                if (_dimPercent == value) { return; }
                _dimPercent = value;
                if (_enabled) { _refreshDisplay?.Invoke(); }
            }
        }
        #endregion
    }
}
