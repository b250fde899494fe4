using System.Collections.Generic;
using ValviDor.Model.Core.Enums.Annotations;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The style, colour and line weight of a hyperlink.
    /// </summary>
    public class HyperlinkStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string ColorPath { get; set; }

        /// <summary>
        /// The styles the dropdown offers.
        /// </summary>
        public IEnumerable<HyperlinkStyleEnum> Items { get; set; }

        public string LineWeightPath { get; set; }

        public string StylePath { get; set; }

        /// <summary>
        /// Handed on to the line weight control.
        /// </summary>
        public object TransactionManager { get; set; }
    }
}
