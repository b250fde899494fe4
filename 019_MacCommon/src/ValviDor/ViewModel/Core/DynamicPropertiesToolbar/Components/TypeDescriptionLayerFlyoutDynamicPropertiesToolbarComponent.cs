/*
 * Settings for the flyout with a markup's type, description and layer: binding paths for each, the
 * layers data source, a new-layer command, the tool chest flag and the button picture.
 */
using System.Windows.Input;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with a markup's type, description and layer.
    /// </summary>
    public class TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public bool CanAddToToolChest { get; set; }

        public ICommand CreateNewLayerCommand { get; set; }

        public string DescriptionPath { get; set; }

        /// <summary>
        /// Reuses the picture kinds declared on the subject and layer flyout.
        /// </summary>
        public SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType ImageType { get; set; }

        public string LayerPath { get; set; }

        public LayersDataSource LayersDataSource { get; set; }

        public string TypePath { get; set; }
    }
}
