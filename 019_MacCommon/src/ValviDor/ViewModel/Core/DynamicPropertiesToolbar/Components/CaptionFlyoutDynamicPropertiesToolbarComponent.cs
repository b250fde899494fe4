using ValviDor.ViewModel.Core.Measurements.Captions;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout that shows or hides a measurement's caption and picks what it lists.
    /// </summary>
    public class CaptionFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public CaptionDataSource CaptionDataSource { get; set; }

        public string ShowCaptionPath { get; set; }
    }
}
