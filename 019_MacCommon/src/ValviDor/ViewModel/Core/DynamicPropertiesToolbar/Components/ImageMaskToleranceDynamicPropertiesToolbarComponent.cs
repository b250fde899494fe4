namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The tolerance of an image mask, beside the colour it masks.
    /// </summary>
    public class ImageMaskToleranceDynamicPropertiesToolbarComponent : NumUpDownDynamicPropertiesToolbarComponent
    {
        public string ColorPath { get; set; }
    }
}
