using System.ComponentModel;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// Holds the toolbar shown now and tells the view when another one takes its place.
    /// </summary>
    public class DynamicPropertiesToolbarViewModel : INotifyPropertyChanged
    {
        private IDynamicPropertiesToolbar _activeToolbar;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The toolbar for the current selection; null when nothing is selected.
        /// </summary>
        public IDynamicPropertiesToolbar ActiveToolbar
        {
            get { return _activeToolbar; }
            set
            {
                if (_activeToolbar == value)
                {
                    return;
                }
                _activeToolbar = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveToolbar)));
            }
        }
    }
}
