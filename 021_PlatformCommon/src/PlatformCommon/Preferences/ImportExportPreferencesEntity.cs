/*
 * Defines the Import/Export preferences page as an entity, a view model, a model and two boxes,
 * one for image-to-PDF conversion and one for PDF-to-image conversion. Unlike the sibling
 * entities, this one stores no Name and builds its view model only when ViewModel is first read,
 * so constructing the entity creates nothing else. Once the view model is built, its constructor
 * creates the model, and the model's constructor creates both boxes.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.View.Panels;
using SelleTro.Attributes;

namespace PlatformCommon.Preferences
{
    public class ImportExportPreferencesEntity : IPreferenceEntity
    {
        public const string KEY = "Import/Export";

        private ImportExportPreferencesViewModel viewModel;

        public ImportExportPreferencesEntity()
        { }

        #region IPreferencesEntity

        /// <summary>
        /// Read-only and computed, so it always returns KEY; there is no private setter as in the
        /// other entities.
        /// </summary>
        public string Name
        {
            get
            {
                return KEY;
            }
        }

        public IPreferencesPanelViewModel ViewModel
        {
            get
            {
                // The view model, and with it the model, is built on the first read of this
                // property and reused afterwards.
                return viewModel ?? (viewModel = new ImportExportPreferencesViewModel());
            }
        }
        #endregion //IPreferencesEntity
    }

    public class ImportExportPreferencesViewModel : PreferencesPanelViewModel<IImportExportPreferencesModel>, IImportExportPreferencesViewModel
    {
        public ImportExportPreferencesViewModel()
            : base()
        {
            // Because Model is assigned here, both boxes already exist when the entity hands back
            // the newly built view model.
            Model = new ImportExportPreferencesModel();
        }
    }

    public class ImportExportPreferencesModel : IImportExportPreferencesModel
    {
        public ImportExportPreferencesModel()
            : base()
        {
            // Both boxes are created together, so neither property is null after construction,
            // though either can be replaced through its public setter.
            ConvertToPDF = new ImportExportPreferencesToPDFBoxModel();
            ConvertFromPDF = new ImportExportPreferencesFromPDFBoxModel();   
        }

        #region IImportExportPreferencesModel

        /// <summary>
        /// Convert to pdf box prefs model
        /// </summary>
        public IImportExportPreferencesToPDFBoxModel ConvertToPDF { get; set; }

        /// <summary>
        /// Convert from pdf box prefs model
        /// </summary>
        public IImportExportPreferencesFromPDFBoxModel ConvertFromPDF { get; set; }
        #endregion //IImportExportPreferencesModel
    }

    public class ImportExportPreferencesToPDFBoxModel : IImportExportPreferencesToPDFBoxModel
    {

        public ImportExportPreferencesToPDFBoxModel()
            : base()
        {
            Title = "Convert From Image to PDF";           
        }

        #region IImportExportPreferencesToPDFBoxModel

        /// <summary>
        /// The constructor sets only Title, so these drop-down lists stay null and the flag stays
        /// false until something assigns them.
        /// </summary>
        public Mirilix.Tabs.Properties.IDropDownList Colorspace { get; set; }
        public Mirilix.Tabs.Properties.IDropDownList Resolution { get; set; }
        public bool ScannedColorImagesAsJPEG { get; set; }

        #endregion //IImportExportPreferencesToPDFBoxModel

        #region IBoxPanel

        [Ignore]
        public string Title { get; set; }

        #endregion // IBoxPanel
    }

    public class ImportExportPreferencesFromPDFBoxModel : IImportExportPreferencesFromPDFBoxModel
    {

        public ImportExportPreferencesFromPDFBoxModel()
            : base()
        {
            Title = "Convert From PDF to Image";
        }

        #region IImportExportPreferencesFromPDFBoxModel

        public Mirilix.Tabs.Properties.IDropDownList Colorspace { get; set; }
        public Mirilix.Tabs.Properties.IDropDownList Resolution { get; set; }
        /// <summary>
        /// Held as a string; this class does not parse it.
        /// </summary>
        public string PageNumber { get; set; }
        public Mirilix.Tabs.Properties.IDropDownList MonochromeTIFFCompress { get; set; }
        public bool CreateMultiPageTIFFS { get; set; }
        
        public bool OpenInViewer { get; set; }

        #endregion //IImportExportPreferencesFromPDFBoxModel

        #region IBoxPanel

        [Ignore]
        public string Title { get; set; }

        #endregion // IBoxPanel
    }    
}
