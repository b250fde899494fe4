/*
 * Opens an image file by converting it into a PDF document and activating that document. Open
 * first binds progress reporting: OnProgressDoc events update a shared progress view model, and
 * the dialog's cancel command triggers a cancellation token. It then starts the conversion and
 * attaches a continuation that checks the result, optionally sets a suggested file name and
 * activates the document. The continuation always marks progress finished and unbinds. A progress
 * dialog is shown only if the work is still running and a dialog policy exists. Open blocks until
 * the result is ready.
 */
using System.Collections.Generic;
using System.Threading;
using Mirilix.PDF;
using Mirilix.PDF.Framework;
using Mirilix.Core.Application;
using PlatformCommon;
using System.IO;
using Mirilix.Core.Framework;
using Mirilix.Framework.User;
using Mirilix.Framework;

namespace Mac.Common
{
	public class ImageFileOpener : IFileOpener
	{
		ImageToPDF _imageToPDFConverter;
		bool _renameDocuments;
        Documents _documents;
        /// <summary>
        /// One view model and one handler are reused across calls, and BindProgress resets their
        /// state at the start of each Open.
        /// </summary>
        ProgressDialogViewModel _progressVM;
        HandlerDocumentProgress _progressHandler;
        IProgressDialogPolicy _progressDialogPolicy;

		public ImageFileOpener(ImageToPDF pImageToPDFConverter, Documents pDocuments, bool pRenameDocuments, IProgressDialogPolicy pProgressDialogPolicy = null)
		{
			_imageToPDFConverter = pImageToPDFConverter;
			_renameDocuments = pRenameDocuments;
            _documents = pDocuments;
            _progressDialogPolicy = pProgressDialogPolicy;

            _progressVM = new ProgressDialogViewModel();
            // Forwards progress from every document that raises OnProgressDoc; the document and
            // progress ID arguments are ignored.
            _progressHandler = new HandlerDocumentProgress((Document pDocument, float pProgress, int pProgressID) =>
			{
                _progressVM.Increment = pProgress;
			});		
		}

		public FileOpenResult Open(string pFile)
		{
            var cancellationTokenSource = new CancellationTokenSource();
            BindProgress(cancellationTokenSource, Path.GetFileName(pFile));

			var progressId = UniqueID.Get();

            var task = _imageToPDFConverter.GetPDFDocument(Redline.Core.Documents, progressId, new List<string>() { pFile }, cancellationTokenSource.Token)
						.ContinueWith(documentFromImageTask =>
						{
                            try
                            {
                                // Result rethrows a conversion failure wrapped in
                                // AggregateException; the finally block still runs before it
                                // propagates.
                                var doc = documentFromImageTask.Result;
                                // A null document or one with zero pages is reported as Error
                                // rather than activated.
                                if (doc == null || doc.Pages.Count == 0)
                                {
                                    return FileOpenResult.Error;
                                }

                                if (_renameDocuments)
                                {
                                    doc.SetSuggestedFileName(pFile);
                                }
                                
                                Redline.Core.Documents.ActivateNewDocument(doc);
                                
                                return FileOpenResult.Success;
                            }
                            finally
                            {
                                // Runs on every outcome, so the progress dialog is told to finish,
                                // the handler is detached and the token source is disposed.
                                _progressVM.Finished = true;
                                UnbindProgress(cancellationTokenSource);
                            }
                        });

            // Checked after the continuation is attached, so a conversion that has already
            // finished skips the dialog entirely.
            if(!task.IsCompleted && _progressDialogPolicy != null)
                _progressDialogPolicy.ShowProgressDialog(_progressVM);

			// Blocks the calling thread until the continuation completes. An exception from it
			// surfaces here wrapped in AggregateException.
			return task.Result;
		}

		private void BindProgress(CancellationTokenSource pCancelTokenSource, string pProgressMessage)
		{
            _documents.OnProgressDoc += _progressHandler;
            _progressVM.Message = pProgressMessage;
            _progressVM.Increment = 0;
            _progressVM.Finished = false;
            _progressVM.UserCancelled = false;

            // The command captures this call's token source. UnbindProgress clears the command
            // before disposing that source.
            _progressVM.CancelPressedProgressDialogCommand = new RelayCommand((obj) =>
            {
                pCancelTokenSource.Cancel();
            }, _progressVM);
		}

		private void UnbindProgress(CancellationTokenSource pCancelTokenSource)
		{
            _documents.OnProgressDoc -= _progressHandler;
            _progressVM.CancelPressedProgressDialogCommand = null;
            pCancelTokenSource.Dispose();
		}
	}
}
