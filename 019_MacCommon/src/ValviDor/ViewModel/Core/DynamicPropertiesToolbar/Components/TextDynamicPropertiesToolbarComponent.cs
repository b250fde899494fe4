/*
 * Settings for a read-only text item, holding only its binding path.
 */
namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A read-only text.
    /// </summary>
    public class TextDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }
    }
}
