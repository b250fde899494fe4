namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The check-out state of a project file.
    /// </summary>
    public class StudioProjectDocumentStatusDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string StatusPath { get; set; }
    }
}
