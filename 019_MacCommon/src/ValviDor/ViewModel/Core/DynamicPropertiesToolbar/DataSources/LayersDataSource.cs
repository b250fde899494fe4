using System.Collections.Generic;
using System.ComponentModel;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    /// <summary>
    /// The entries a layer dropdown lists, in tree order.
    /// </summary>
    public class LayersDataSource : INotifyPropertyChanged
    {
        public LayersDataSource(IEnumerable<LayerItem> pItems)
        {
            Items = new List<LayerItem>(pItems);
        }

        public List<LayerItem> Items { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The entries listed again (a layer added), told to the dropdowns bound to them.
        /// </summary>
        public void Reload(IEnumerable<LayerItem> pItems)
        {
            Items = new List<LayerItem>(pItems);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items)));
        }
    }
}
