namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The toggle that sizes a markup's text to its box.
    /// </summary>
    public class AutoSizeTextDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }
    }
}
