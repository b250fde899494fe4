namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The line style dropdown and, for clouds, the cloud size.
    /// </summary>
    public class LineStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public double CloudSize { get; set; }

        public bool Inverted { get; set; }

        public string LineStyleOptionsPath { get; set; }

        public double MaximumCloudSize { get; set; }

        public double MinimumCloudSize { get; set; }
    }
}
