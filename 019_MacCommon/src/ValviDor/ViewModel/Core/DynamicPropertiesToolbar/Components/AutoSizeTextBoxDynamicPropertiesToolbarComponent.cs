namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The button that fits a text box to its text.
    /// </summary>
    public class AutoSizeTextBoxDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
    }
}
