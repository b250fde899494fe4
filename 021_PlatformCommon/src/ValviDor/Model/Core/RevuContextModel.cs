using System.ComponentModel;
using Mirilix.PDF;

namespace ValviDor.Model.Core
{
    /// <summary>
    /// What the application is working on, for view models that follow it: the active document.
    /// AApplicationBase sets it whenever its active document context changes, and PropertyChanged
    /// tells the followers.
    /// </summary>
    public class RevuContextModel : INotifyPropertyChanged
    {
        private Document _activeDocument;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null while no document is open.
        /// </summary>
        public Document ActiveDocument
        {
            get { return _activeDocument; }
            set
            {
                if (_activeDocument == value) { return; }
                _activeDocument = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveDocument)));
            }
        }
    }
}
