namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The button that opens a document's security settings.
    /// </summary>
    public class DocumentSecurityDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string HasSecurityPath { get; set; }
    }
}
