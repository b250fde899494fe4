namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The subject and layer flyout with the markup's label as well.
    /// </summary>
    public class SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent : SubjectLayerFlyoutDynamicPropertiesToolbarComponent
    {
        public string LabelPath { get; set; }
    }
}
