using Mirilix.PDF.Measurement;

namespace ValviDor.Model.Core
{
    /// <summary>
    /// The measurement the tools work with: MeasurementManager sets the measure found at the
    /// clicked point (or a temporary one) as the formatter, and lengths, areas and volumes are
    /// scaled and formatted by it.
    /// </summary>
    public interface IMeasurementContext
    {
        Measure CurrentFormatter { get; set; }
    }
}
