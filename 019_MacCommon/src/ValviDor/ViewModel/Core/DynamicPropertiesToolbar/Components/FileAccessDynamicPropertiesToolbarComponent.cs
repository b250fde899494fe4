namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The file access buttons of a project or network file.
    /// </summary>
    public class FileAccessDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
    }
}
