namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The font controls as one group, hidden while the value at IsVisiblePath is false.
    /// </summary>
    public class CompositeFontStyleDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
        public string IsVisiblePath { get; set; }
    }
}
