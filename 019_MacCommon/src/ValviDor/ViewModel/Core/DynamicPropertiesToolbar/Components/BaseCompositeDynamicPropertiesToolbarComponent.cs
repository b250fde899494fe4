using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A group of components shown as one control.
    /// </summary>
    public class BaseCompositeDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The components shown side by side, in order.
        /// </summary>
        public List<BaseDynamicPropertiesToolbarComponent> Components { get; set; }
    }
}
