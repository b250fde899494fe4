/*
 * Edit-stamp feature: lets the user pick one PDF from the stamp folder and open it through
 * PDFFileOpener, with an error alert when opening fails.
 */
using System;
using Mirilix.Apple.Resources;
using ValviDor.ViewModel.Core.Interfaces;
using Mac.Common.FileOpener;
using Mac.Common.User;
using PlatformCommon.Stamp;

namespace Mac.Common
{
    public class EditStampFeature : Feature
    {
        #region Instancing Methods
        public EditStampFeature()
            : base("EditStamp", string.Empty, Resources.StrEditStampDots, null)
        {
        }
        #endregion

        #region Overrides / Property overrides
        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var opener = new PDFFileOpener();
            var dialogService = new MacDialogService();
            // The open panel starts in the stamp folder, lists only .pdf files and allows a single
            // selection. The callback runs on the main thread once the panel closes.
            dialogService.ShowOpenFile(null, StampUtil.GetStampFolder(),
                                       new[] { new FileDialogFilter(Resources.StrPDFFiles, new[] { ".pdf" }) }, false,
                                       r =>
                                       {
                                           // The checks short-circuit, so Open runs only after OK
                                           // with a path ending in .pdf in any case. Cancel, an
                                           // empty selection or another extension ends silently;
                                           // only a failed open raises the alert.
                                           if (r.Result == Mirilix.Core.Utilities.GUI.BBDialogResult.Ok &&
                                               r.Paths.Length > 0 &&
                                               r.Paths[0].EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) &&
                                               opener.Open(r.Paths[0]) != Mirilix.Framework.User.FileOpenResult.Success)
                                           {
                                               dialogService.ShowAlert(Resources.Error, Resources.UnableToOpenFile, AlertButtons.Ok, AlertIcons.Error);
                                           }
                                       });
        }
        #endregion
    }
}
