/*
 * Settings for the opacity field and stepper: a binding path, the Increment, the MinimumValue and
 * MaximumValue bounds, and a ValueWraps flag. Nothing here checks that the minimum lies below the
 * maximum.
 */
namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The opacity field and stepper.
    /// </summary>
    public class OpacityDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public string BindingPath { get; set; }

        public double Increment { get; set; }

        public double MaximumValue { get; set; }

        public double MinimumValue { get; set; }

        public bool ValueWraps { get; set; }
    }
}
