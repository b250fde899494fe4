/*
 * Import/export preferences model with separate boxes for conversion to PDF and from PDF.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IImportExportPreferencesModel : IPreferenceModel, IModel
        {
            IImportExportPreferencesToPDFBoxModel ConvertToPDF { get; set; }
            IImportExportPreferencesFromPDFBoxModel ConvertFromPDF { get; set; }
        }
    }
}
