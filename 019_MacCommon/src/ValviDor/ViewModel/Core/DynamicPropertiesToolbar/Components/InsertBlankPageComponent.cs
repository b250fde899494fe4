namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The button that inserts a blank page.
    /// </summary>
    public class InsertBlankPageComponent : BaseDynamicPropertiesToolbarComponent
    {
    }
}
