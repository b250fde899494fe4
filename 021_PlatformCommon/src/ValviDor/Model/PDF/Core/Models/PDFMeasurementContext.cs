using Mirilix.PDF.Measurement;
using ValviDor.Model.Core;

namespace ValviDor.Model.PDF.Core.Models
{
    /// <summary>
    /// The measurement context on PDF measures: the formatter set by the measurement manager is
    /// the measure the tools scale by.
    /// </summary>
    public class PDFMeasurementContext : IMeasurementContext
    {
        public PDFMeasurementContext(Measure pMeasure)
        {
            CurrentFormatter = pMeasure;
        }

        public Measure CurrentFormatter { get; set; }

        /// <summary>
        /// The measure in force; null until one is set, and then lengths stay in points.
        /// </summary>
        public Measure CurrentMeasure
        {
            get { return CurrentFormatter; }
        }
    }
}
