/*
 * Exports every page of the active document as images. The feature key chooses the image format
 * and file extension. A save dialog supplies the destination, and a renderer built from stored
 * preferences feeds an exporter that reports errors through an alert. A progress dialog runs
 * modally only when the export task has not already finished, and the feature is enabled exactly
 * when Save As is.
 */
using System;
using Mirilix.Apple.Resources;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mac.Common.Application;
using Mac.Common.User;
using Mirilix.PDF;
using System.Threading.Tasks;
using Mirilix.PDF.Framework.User;

namespace Mac.Common
{
    public class DocumentExportAsImageFeature : Feature
    {
        #region Constructors
        public DocumentExportAsImageFeature(string pFeatureKey, string pImagePath, string pDisplayString) : base(pFeatureKey, pImagePath, pDisplayString)
        {

        }
        #endregion
        #region Feature Methods
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // PNG is the fallback when the key matches none of the cases below.
            ImageType exportType = ImageType.Png;
            string extension = ".png";
            //Save result dialog stops us from doing some clever selecting from a string.
            switch (Key)
            {
                case "Document.ExportAsPNG":
                    exportType = ImageType.Png;
                    extension = ".png";
                    break;
                case "Document.ExportAsJPEG":
                    exportType = ImageType.Jpg;
                    extension = ".jpg";
                    break;
                case "Document.ExportAsGIF":
                    exportType = ImageType.Gif;
                    extension = ".gif";
                    break;
                case "Document.ExportAsTIFF":
                    exportType = ImageType.Tif;
                    extension = ".tif";
                    break;
            }
            MacPDFToImage renderer = new MacPDFToImage(PDFToImageDescriptor.CreateFromPreferences());
            HandlerString errorHandler = new HandlerString((error) =>
            {
                AApplicationMac.Core.ShowErrorAlert(Resources.StrError, error);
            });
            FileExporterHandler exporter = new FileExporterHandler(renderer, AApplicationMac.Core.ShowRegistration
                                                                   , errorHandler);
            Document document = AApplicationMac.Core.ActiveDocument;
            // The suggested name keeps the document's base name and swaps the extension. For
            // example, "report.pdf" under the JPEG key becomes "report.jpg".
            string defaultName = Path.GetFileNameWithoutExtension (document.LocalFileName) + extension;
            SaveDialogResult saveResult = GetExportLocation(defaultName, exporter.SupportedExtensions);
            if (!saveResult.OK)
            {
                // On cancel, nothing has been rendered yet, so returning here exports nothing.
                return;
            }
            List<int> pageIndices = new List<int>();
            // Every page index from 0 to Count - 1 is listed. A three-page document gives [0, 1,
            // 2].
            for (int i = 0; i < document.DocCatalog.Pages.Count; i ++)
            {

                pageIndices.Add (i);
            }

            ProgressDialogViewModel progressDialogVM = new ProgressDialogViewModel();
            Task<bool> exportTask = exporter.Export(document, saveResult.FileName, pageIndices, true, progressDialogVM);

            // When the task is already complete no dialog appears. Otherwise RunModal blocks here
            // while the progress view model is updated.
            if (!exportTask.IsCompleted)
            {
                ProgressDialog progressDialog = new ProgressDialog(progressDialogVM, Resources.StrRenderingPage);
                progressDialog.RunModal();
            }
        }
            
        SaveDialogResult GetExportLocation(string pDefaultName, List<string> pSupportedExtensions)
        {
            ISaveOpenUtilities utilitiesFactory = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetSaveOpenUtilities();
            // The two trailing arguments are passed as empty strings; only the default name and
            // the extensions list come from the caller.
            return utilitiesFactory.GetSaveFileLocation(pDefaultName, pSupportedExtensions, string.Empty, string.Empty);

        }
        #endregion
        #region Properties
        public override System.Boolean Enabled
        {
            get
            {
                // The Save As feature is looked up on every read, so this state follows it without
                // any caching.
                FeatureManager featureManager = AApplicationMac.Core.FeatureManager as FeatureManager;
                SaveAsFeature saveAs = featureManager["Document.SaveAs"] as SaveAsFeature;

                return saveAs.Enabled;
            }
        }
        #endregion
    }
}
