namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The icon, colour and opacity of a file attachment markup.
    /// </summary>
    public class AttachmentIconDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string IconColorPath { get; set; }

        public string IconOpacityPath { get; set; }

        public string IconPath { get; set; }
    }
}
