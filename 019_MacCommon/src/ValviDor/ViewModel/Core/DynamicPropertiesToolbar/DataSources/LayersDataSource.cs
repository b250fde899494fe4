using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    /// <summary>
    /// The entries a layer dropdown lists, in tree order.
    /// </summary>
    public class LayersDataSource
    {
        public LayersDataSource(IEnumerable<LayerItem> pItems)
        {
            Items = new List<LayerItem>(pItems);
        }

        public List<LayerItem> Items { get; }
    }
}
