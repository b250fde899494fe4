namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The symbol and colour of a count markup.
    /// </summary>
    public class CountStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string ColorPath { get; set; }

        public string StylePath { get; set; }
    }
}
