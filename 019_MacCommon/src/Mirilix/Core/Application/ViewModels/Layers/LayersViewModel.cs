using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.OptionalContent;

namespace Mirilix.Core.Application.ViewModels.Layers
{
    /// <summary>
    /// The layers panel's view of the active document: its layer configurations, the one shown,
    /// and that configuration's layer tree (null when the document has no layers).
    /// </summary>
    public class LayersViewModel : BaseViewModel
    {
        #region Members
        private ILayerModel m_oLayerTree;
        private OCConfiguration m_oActiveConfig;
        private List<OCConfiguration> m_vConfigurations;
        #endregion

        public LayersViewModel(LayerDescriptor pDescriptor, IDocumentContextCore pDocumentContext)
        {
            Descriptor = pDescriptor;
            UpdateRootLayer(pDocumentContext?.Document?.DocCatalog.OCProperties);
        }

        #region Properties
        public LayerDescriptor Descriptor { get; private set; }

        public ILayerModel SelectedLayer { get; set; }

        public ILayerModel LayerTree
        {
            get { return m_oLayerTree; }
            private set { m_oLayerTree = value; NotifyPropertyChanged(nameof(LayerTree)); }
        }

        public List<OCConfiguration> Configurations
        {
            get { return m_vConfigurations; }
            private set { m_vConfigurations = value; NotifyPropertyChanged(nameof(Configurations)); }
        }

        /// <summary>
        /// Choosing a configuration shows its layer tree.
        /// </summary>
        public OCConfiguration ActiveConfig
        {
            get { return m_oActiveConfig; }
            set
            {
                m_oActiveConfig = value;
                NotifyPropertyChanged(nameof(ActiveConfig));
                LayerTree = value != null ? new LayerModel(value.Order, Descriptor) : null;
            }
        }
        #endregion

        /// <summary>
        /// Reads the document's layers again: its configurations, with the default one shown.
        /// </summary>
        public void UpdateRootLayer(OCProperties pProperties)
        {
            SelectedLayer = null;
            Configurations = pProperties != null ? new List<OCConfiguration>(pProperties.Configurations) : null;
            ActiveConfig = pProperties != null ? pProperties.DefaultConfiguration : null;
        }
    }
}
