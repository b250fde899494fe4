/*
 * Attaches files chosen from disk to the primary markup annotation and shows a progress dialog.
 * The handler opens a multi-select file dialog limited to the capture-supported extensions, and it
 * does nothing if no markup resolves or the dialog is cancelled. A progress view model links the
 * attach call to the dialog. Its cancel command cancels the shared token, and the increment and
 * finished callbacks update the view model. The modal dialog runs only if attaching has not
 * already reported finished. Visible mirrors Enabled, so the item is hidden, not greyed, when
 * commenting is blocked.
 */
using System;

using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.UI;
using System.IO;
using Mirilix.PDF.Util;
using Mirilix.Core.Application;
using System.Threading;
using Mirilix.Framework;
using Mirilix.PDF.UI.Dialogs;
using Mac.Common.User;
using Mirilix.Core.Application;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Datatypes;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Dependencies;
using Mac.Common.Application;

namespace Mac.Common
{
    public class MarkupCaptureFromFileFeature : AMarkupCaptureFeature
    {
        #region Constructors
        public MarkupCaptureFromFileFeature() : base("Markup.CaptureFromFile", string.Empty, 
            Mirilix.Apple.Resources.Resources.StrCapture)
        {
        }
        #endregion

        #region Base overrides
        protected override void FeatureHandler(object sender, System.EventArgs e)
        {
            var annMarkup = GetPrimaryActiveAnnotation();
            if (annMarkup != null)
            {
                CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
                
                ISaveOpenUtilities utilities = UtilitiesFactory.Worker.GetSaveOpenUtilities();

                ICommandManager comManager = FrameworkFactory.Worker.CreateCommandManager();

                //Show Open File Selector
                OpenDialogResult open = utilities.GetFilesToOpen(CaptureViewerViewModel.SUPPORTED_EXTENSIONS, null, true);

                // Returns before any progress UI is created, so cancelling the file dialog leaves
                // nothing open.
                if (!open.OK)
                {
                    return;
                }

                var progressVM = new ProgressDialogViewModel
                {
                    Message = Mirilix.Apple.Resources.Resources.StrCapture,
                    
                };

                //Setup the CancelPressedProgressDialogCommand property
                progressVM.CancelPressedProgressDialogCommand = new RelayCommand((obj) =>
                {
                    // Cancels the token first, so the attach work can stop before the view model
                    // reports that the user cancelled.
                    cancelTokenSource.Cancel();
                    progressVM.UserCancelled = true;
                }, comManager);

                // The attach call reports progress through this callback, and the value is written
                // straight into the dialog's view model.
                System.Action<float> incrementProgress = (progress) =>
                {
                    progressVM.Increment = progress;
                };

                System.Action finished = () =>
                {
                    progressVM.Finished = true;
                };

                ProgressDialog progressDialog = new ProgressDialog(progressVM, Mirilix.Apple.Resources.Resources.StrCapture);

                // Image resolution comes from the preferences, and every selected path goes to the
                // markup in one call that shares the token and both callbacks.
                Mirilix.Core.Application.CaptureSupport.AttachMediaFromFilesToMarkup(
                    annMarkup,
                    open.FilePaths,
                    APreferences.Keg.CaptureImageResolution,
                    Mirilix.Framework.Redline.Core.BatchAnnotationManager,
                    cancelTokenSource.Token,
                    incrementProgress,
                    finished);
                
                // If the attach call already set Finished before returning, showing a modal dialog
                // would serve no purpose, so it is skipped.
                if(!progressVM.Finished)
                {
                    progressDialog.RunModal();
                }
            }
        }

        public override bool Visible
        {
            get
            {
                // Because Visible depends on Enabled, the item disappears whenever commenting is
                // locked, read-only or not allowed.
                return Enabled;
            }
        }

        public override Mirilix.Framework.Menu.IMenuItem BuildMenuItem()
        {
            Mirilix.Framework.Menu.IMenuItem item = base.BuildMenuItem();
            item.Title = Mirilix.Apple.Resources.Resources.StrFromFileEllipsis;
            return item;
        }
        #endregion
    }
}
