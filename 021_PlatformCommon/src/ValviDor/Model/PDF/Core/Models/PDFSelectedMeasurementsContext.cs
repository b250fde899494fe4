using ValviDor.Model.Core;

namespace ValviDor.Model.PDF.Core.Models
{
    /// <summary>
    /// The measurements of the selected PDF markups.
    /// </summary>
    public class PDFSelectedMeasurementsContext : ISelectedMeasurementsContext
    {
    }
}
