/*
 * Settings for one line ending's size control: a binding path, a path to the ending type and the
 * list of double values offered.
 */
using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The size of one line ending.
    /// </summary>
    public class LineEndingScaleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public string EndingTypePath { get; set; }

        public List<double> ItemsSource { get; set; }
    }
}
