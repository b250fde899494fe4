namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// A check box bound to one yes/no value.
    /// </summary>
    public class CheckBoxDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public string DisplayText { get; set; }
    }
}
