/*
 * Menu feature that starts the reduce-file-size flow on the active document: an analyze dialog
 * first, then the options dialog only if analysis succeeds. It is enabled only when a document
 * context exists and its security flags allow editing.
 */
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Framework.User;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;
using Mac.Common.Application;
using PlatformCommon;
using System;

namespace Mac.Common.User
{
    public class ReduceFileSizeFeature : Feature
    {
        private ReduceFileSizeData _reduceFileSizeData;
        private AApplicationMac _container;
        private IReduceFileSizeDialogService _dialogService;
        public ReduceFileSizeFeature(AApplicationMac pContainer, IReduceFileSizeDialogService pDialogService) : base("Document.ReduceFileSize", ResourcesMac.ReduceFileSize, Resources.StrFeatureReduceFileSize)
        {
            _container = pContainer;
            _dialogService = pDialogService;
            // The handler is replaced with RunFromDialog, so activating the feature runs the
            // two-dialog flow.
            Handler = RunFromDialog;
        }
        public override bool Enabled
        {
            get
            {
                IDocumentContext context = _container.ActiveDocumentContext;
                if (context == null)
                {
                    return false;
                }
                if (context.Document.DocSecurityFlags.CanEdit)
                {
                    return true;
                }
                return false;
            }
            // The getter computes its answer from the active document each time, so a value
            // assigned here goes to the base without changing what the getter returns.
            set
            {
                base.Enabled = value;
            }
        }
        public void RunFromDialog(object sender, EventArgs e)
        {
            // Each run builds fresh data from preset 2, the same index the options dialog's slider
            // starts on.
            _reduceFileSizeData = new ReduceFileSizeData(_container.ActiveDocument, ReduceFileSizeOptions.GetPreset(2));
            bool success = _dialogService.PresentAnalyzeDialog(_reduceFileSizeData);
            if (success)
            {
                // A false result from the analyze dialog ends the flow without showing the
                // options.
                _dialogService.PresentOptionsDialog(_reduceFileSizeData);
            }

        }
    }
}
