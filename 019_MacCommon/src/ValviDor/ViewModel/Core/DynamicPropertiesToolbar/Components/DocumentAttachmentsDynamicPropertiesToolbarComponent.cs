namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The button that lists a document's attachments.
    /// </summary>
    public class DocumentAttachmentsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
    }
}
