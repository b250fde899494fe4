namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with a project file's details.
    /// </summary>
    public class StudioProjectDocumentInfoDynamicPropertiesToolbarComponent : LocalOrNetworkPDFDocumentInfoComponent
    {
    }
}
