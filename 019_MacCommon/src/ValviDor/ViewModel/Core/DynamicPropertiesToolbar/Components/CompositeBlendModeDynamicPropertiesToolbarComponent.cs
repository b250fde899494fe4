namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The blend mode group; the toolbar shows no control for it.
    /// </summary>
    public class CompositeBlendModeDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
    }
}
