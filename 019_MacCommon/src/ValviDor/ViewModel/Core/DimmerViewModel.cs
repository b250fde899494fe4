using System;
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
        }
        #endregion

        #region Properties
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
