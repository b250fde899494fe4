/*
 * Converts between a layer model and the matching LayerItem of a layers data source, so a dropdown
 * can show and set the selected layer. Convert looks the item up by layer key. ConvertBack unwraps
 * the item's layer again.
 */
using System;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Xamarin.Forms;
using System.Linq;
using ValviDor.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Core.Utilities;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Converters
{
    public class LayerItemConverter : IValueConverter
    {
        /// <summary>
        /// Weakly held, so the converter does not keep the data source alive; once that source is
        /// collected, Convert returns null.
        /// </summary>
        private WeakReference<LayersDataSource> _layersDataSource;

        public LayerItemConverter(LayersDataSource pLayersDataSource)
        {
            _layersDataSource = new WeakReference<LayersDataSource>(pLayersDataSource);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var layerModel = value as ILayerModel;

            if (layerModel == null)
            {
                // A missing or non-layer value shows as the shared "none" entry instead of an
                // empty selection.
                return LayerItem.NoneLayerItem;
            }

            LayersDataSource layersDataSource;

            if (!_layersDataSource.TryGetTarget(out layersDataSource))
            {
                // The data source has been collected, so there is no list to search.
                return null;
            }

            // Items are matched by layer key, not by reference. If no item has that key,
            // FirstOrDefault returns null, and if several do, the first one wins.
            return layersDataSource.Items
                .FirstOrDefault(layerItem => layerItem.LayerNode?.Layer?.Key == layerModel.Key);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var layerItem = value as LayerItem;

            if (layerItem == null)
            {
                return null;
            }

            // Null when the item has no node or layer, as with an entry that carries no layer.
            return layerItem.LayerNode?.Layer;
        }
    }
}
