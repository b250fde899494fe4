using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The flyout with the totals of the document's measurements.
    /// </summary>
    public class MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public IMeasurementTotalsViewModel MeasurementTotals { get; set; }
    }
}
