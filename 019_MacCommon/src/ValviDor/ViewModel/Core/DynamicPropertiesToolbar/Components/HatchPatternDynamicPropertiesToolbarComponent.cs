namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The hatch pattern of a shape and its colour.
    /// </summary>
    public class HatchPatternDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public string ColorPath { get; set; }
    }
}
