/*
 * Plain settings for the highlight toggle, holding only a binding path stored as a string.
 */
namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The highlight toggle.
    /// </summary>
    public class HighlightDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }
    }
}
