namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A line between groups of controls.
    /// </summary>
    public class SeparatorDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
    }
}
