namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The style of one line ending.
    /// </summary>
    public class LineEndingStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        /// <summary>
        /// Whether it is the start of the line rather than its end.
        /// </summary>
        public bool IsStart { get; set; }
    }
}
