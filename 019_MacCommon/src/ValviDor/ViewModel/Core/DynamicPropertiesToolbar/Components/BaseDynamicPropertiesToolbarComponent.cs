namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// One control of the dynamic properties toolbar: the object it reads and writes, the path of
    /// the value that says whether it can be edited, and its tool tip.
    /// </summary>
    public abstract class BaseDynamicPropertiesToolbarComponent
    {
        // The values are given once, when the toolbar is built for a selection.
        public string CanEditPath { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// The object whose values the control reads and writes through the paths.
        /// </summary>
        public object SourceObject { get; set; }
    }
}
