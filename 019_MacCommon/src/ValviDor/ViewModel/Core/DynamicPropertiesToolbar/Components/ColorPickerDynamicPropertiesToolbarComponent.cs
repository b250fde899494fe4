namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A colour picker bound to one colour value.
    /// </summary>
    public class ColorPickerDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// Whether "no colour" is offered.
        /// </summary>
        public bool AllowTransparent { get; set; }

        public string BindingPath { get; set; }

        public object CanEditSource { get; set; }
    }
}
