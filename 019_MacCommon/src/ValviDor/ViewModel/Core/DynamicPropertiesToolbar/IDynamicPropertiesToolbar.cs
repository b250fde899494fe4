using System.Collections.Generic;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The controls the toolbar shows for one selection, in order.
    /// </summary>
    public interface IDynamicPropertiesToolbar
    {
        IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
    }
}
