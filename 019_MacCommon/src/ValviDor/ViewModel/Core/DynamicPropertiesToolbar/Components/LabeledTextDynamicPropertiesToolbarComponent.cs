namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A label and a read-only text.
    /// </summary>
    public class LabeledTextDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public bool HideIfTextIsEmpty { get; set; }

        public string LabelBindingPath { get; set; }

        /// <summary>
        /// The object the label text is read from.
        /// </summary>
        public object LocalizationSource { get; set; }
    }
}
