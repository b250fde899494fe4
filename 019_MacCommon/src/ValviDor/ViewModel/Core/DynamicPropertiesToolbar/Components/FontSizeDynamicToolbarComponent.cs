using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The font size dropdown.
    /// </summary>
    public class FontSizeDynamicToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The object whose IsAutoSizePath value says the size follows the box.
        /// </summary>
        public object AutoSizeSource { get; set; }

        public string BindingPath { get; set; }

        public object CanEditSource { get; set; }

        public string IsAutoSizePath { get; set; }

        /// <summary>
        /// The sizes the dropdown offers.
        /// </summary>
        public List<double> ItemsSource { get; set; }
    }
}
