namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with a project file's activity.
    /// </summary>
    public class StudioProjectActivityDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public string ClearActivitiesCommandPath { get; set; }
    }
}
