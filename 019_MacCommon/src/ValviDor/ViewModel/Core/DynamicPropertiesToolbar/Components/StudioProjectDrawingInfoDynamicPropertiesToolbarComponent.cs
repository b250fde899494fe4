namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with a drawing's author and dates.
    /// </summary>
    public class StudioProjectDrawingInfoDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string CreatedByPath { get; set; }

        public string IssuedPath { get; set; }

        public string ModifiedPath { get; set; }
    }
}
