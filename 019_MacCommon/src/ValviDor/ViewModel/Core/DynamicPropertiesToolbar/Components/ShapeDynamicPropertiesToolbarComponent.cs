using System.Collections.Generic;
using Mirilix.Types.Core.Enums;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The shape of a text box.
    /// </summary>
    public class ShapeDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        /// <summary>
        /// The shapes the dropdown offers.
        /// </summary>
        public IEnumerable<FreeTextShapeEnu> Items { get; set; }
    }
}
