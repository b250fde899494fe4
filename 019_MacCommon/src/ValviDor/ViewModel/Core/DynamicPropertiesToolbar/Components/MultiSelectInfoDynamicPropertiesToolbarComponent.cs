using System.Windows.Input;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with the subject, label, layer and count of several selected markups.
    /// </summary>
    public class MultiSelectInfoDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public ICommand CreateLayerCommand { get; set; }

        public string HasLabelPath { get; set; }

        public string LabelPath { get; set; }

        public string LayerPath { get; set; }

        public LayersDataSource LayersDataSource { get; set; }

        public string SubjectPath { get; set; }

        public string TotalCountPath { get; set; }
    }
}
