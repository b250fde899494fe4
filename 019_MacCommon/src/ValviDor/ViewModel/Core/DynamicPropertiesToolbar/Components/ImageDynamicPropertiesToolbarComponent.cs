namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A picture shown in the toolbar.
    /// </summary>
    public class ImageDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public enum ImageType
        {
            Callout,
            Cloud
        }

        public ImageType Type { get; set; }
    }
}
