namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The project menu: settings and sync.
    /// </summary>
    public class StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string ProjectSettingsCommandPath { get; set; }

        public string SyncCommandPath { get; set; }
    }
}
