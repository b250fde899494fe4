using System.ComponentModel;
using Mirilix.PDF;
using Mirilix.Framework.Views;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.Model.Core.Measurements;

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

        /// <summary>
        /// The active document's context (its view, active page); null while no document is open.
        /// </summary>
        public IDocumentContext ActiveDocumentContext { get; set; }

        /// <summary>
        /// The active document as the measurement view models see it: its pages and their saved
        /// scales. Null while no document is open.
        /// </summary>
        public IDocumentContextModel ActiveDocumentContextModel =>
            ActiveDocumentContext == null ? null : new DocumentContextModel(ActiveDocumentContext);

        /// <summary>
        /// The scale measuring uses on pages that have none of their own.
        /// </summary>
        public MeasurementsModelContext MeasurementsModelContext { get; } =
            new MeasurementsModelContext(() => PlatformCommon.AApplicationBase.Core.MeasurementManager);
    }
}
