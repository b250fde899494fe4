/*
 * Plain settings for the font dropdown: a string binding path and an untyped CanEditSource, both
 * public and settable.
 */
namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The font name dropdown.
    /// </summary>
    public class FontPickerDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public object CanEditSource { get; set; }
    }
}
