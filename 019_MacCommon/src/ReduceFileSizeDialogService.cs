/*
 * Drives the dialogs of the reduce-file-size flow and keeps each one in a field so a later Dismiss
 * call can reach it. The analyze and options dialogs run modally. Save-as, reduction and results
 * attach as sheets to the options dialog's window, so the options dialog has to be presented
 * first. Most present and dismiss calls are moved to the main thread, which lets the view models
 * call them from worker threads.
 */
using System;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Framework.Util;
using Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize;
using PlatformCommon;
using MacUIControls;
using System.IO;

namespace Mac.Common
{
    public class ReduceFileSizeDialogService : IReduceFileSizeDialogService
    {
        ReduceFileSizeDialog _optionsDialog;
        ReduceFileSizeProgressDialog _analyzeDialog;
        ReduceFileSizeProgressDialog _reduceDialog;
        ReduceFileSizeResultDialog _resultDialog;

        public ReduceFileSizeDialogService()
        {
        }

        /// <summary>
        /// Unlike the other Present methods, this one runs on the calling thread. It blocks until
        /// the dialog closes and then reports the dialog's Success flag.
        /// </summary>
        public bool PresentAnalyzeDialog(ReduceFileSizeData pData)
        {
            _analyzeDialog = new ReduceFileSizeProgressDialog(new ReduceFileSizeAnalyzeViewModel(pData, this));
            _analyzeDialog.RunModal();
            return _analyzeDialog.Success;
        }

        public void DismissAnalyzeDialog()
        {
            MainThreadInvoker.ExecuteOnMainThread(() => { _analyzeDialog.Close(); });
        }

        public void PresentOptionsDialog(ReduceFileSizeData pData)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
             {
                 _optionsDialog = new ReduceFileSizeDialog(new ReduceFileSizeOptionsViewModel(pData, this));
                 _optionsDialog.RunModal();
             });
        }

        /// <summary>
        /// This is the only Close call not moved to the main thread, so its caller has to be on the
        /// main thread already.
        /// </summary>
        public void DismissOptionsDialog()
        {
            _optionsDialog.Close();
        }

        public void PresentSaveAsDialog(ReduceFileSizeData pData, Action<nint, string> pCompletion)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                var saveAsPanel = BBSavePanel.SavePanel;
                saveAsPanel.ExtensionHidden = false;
                saveAsPanel.AllowedFileTypes = new string[] { "pdf" };
                // The suggested name is the document's local file name without its extension, so
                // "report.pdf" becomes "report". Only the pdf type is allowed.
                saveAsPanel.NameFieldStringValue = Path.GetFileNameWithoutExtension(pData.Document.LocalFileName);

                saveAsPanel.BeginSheet(_optionsDialog.ContentView.Window, (result) =>
                {
                    // The completion gets the panel's raw result code together with the chosen
                    // path, and it is left to decide whether the user confirmed.
                    pCompletion(result, saveAsPanel.Filename);
                });
            });
        }

        public void PresentReductionDialog(ReduceFileSizeData pData)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                // Each call replaces _reduceDialog, so DismissReductionDialog closes only the
                // latest reduction sheet.
                _reduceDialog = new ReduceFileSizeProgressDialog(new ReduceFileSizeReductionViewModel(pData, this));
                _reduceDialog.BeginSheet(_optionsDialog.ContentView.Window);
            });
        }

        public void DismissReductionDialog()
        {
            MainThreadInvoker.ExecuteOnMainThread(() => { _reduceDialog.Close(); });
        }

        public void PresentResultsDialog(ReduceFileSizeData pData)
        {
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                _resultDialog = new ReduceFileSizeResultDialog(new ReduceFileSizeResultViewModel(pData, this));
                _resultDialog.BeginSheet(_optionsDialog.ContentView.Window);
            });
        }

        public void DismissResultsDialog()
        {
            MainThreadInvoker.ExecuteOnMainThread(() => { _resultDialog.Close(); });
        }
    }
}
