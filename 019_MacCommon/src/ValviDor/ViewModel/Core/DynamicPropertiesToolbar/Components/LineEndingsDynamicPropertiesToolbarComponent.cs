using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The start and end of a line: their styles, sizes and fill colour.
    /// </summary>
    public class LineEndingsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string EndStyleScalePath { get; set; }

        public string EndStyleTypePath { get; set; }

        public string FillColorPath { get; set; }

        /// <summary>
        /// The ending sizes offered.
        /// </summary>
        public List<double> ItemsSource { get; set; }

        public bool ShowStart { get; set; }

        public string StartStyleScalePath { get; set; }

        public string StartStyleTypePath { get; set; }
    }
}
