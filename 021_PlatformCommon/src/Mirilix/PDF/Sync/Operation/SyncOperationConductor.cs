/*
 * Runs one ISyncOperation through its whole cycle: PreExecute, forcing State to Executing, the
 * started event, then Execute. A thrown exception is stored on the operation instead of
 * propagating. The finally block turns either that exception or a non-OK account state into the
 * Exception state and registers the operation with the sync manager. It always calls PostExecute
 * and then the finished event, and anything those two throw is not caught here.
 */
using System;

using static Mirilix.Framework.Redline;
using Mirilix.Framework.Doc.Interface;
using TelbeNix;
using Foundation;
using Mirilix.Apple.Resources;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync.Operation
{

    public class SyncOperationConductor
    {
        public SyncOperationConductor()
        {
        }

        public void Execute(ISyncOperation pOperation)
        {
            try
            {
                pOperation.PreExecute();
                // Set after PreExecute so the state is Executing whatever an override did.
                pOperation.State = SyncOperationState.Executing;
                //notify interested parties that the operation is starting, and include the operation in the event data
                SyncManager.DoSyncFileStarted(pOperation);
                pOperation.Execute();
            }
            catch (Exception ex)
            {
                // Cancellation also lands here, as the OperationCanceledException that
                // UploadOperation throws, and is recorded like any other failure.
                pOperation.Exception = ex;
            }
            finally
            {
				// Either branch leaves State as Exception, which makes the base PostExecute skip
				// its reload and HandleException.
				if (pOperation.Exception != null)
				{
					Redline.Core.SyncManager.AddException(pOperation);
					pOperation.State = SyncOperationState.Exception;
				}
                else if (pOperation.Document != null && pOperation.Document.Account.CurrentState.State != CloudStorageStateType.OK)
                {
                    // Reached only when Execute threw nothing and the operation has a Document
                    // whose account is not in the OK state.
                    CloudConnectorException cce = pOperation.Document.Account.CurrentState.Exception as CloudConnectorException;
                    // A CloudConnectorException with a blank message gets the resource text with
                    // its code filled in, e.g. code 500 formatted into ServerErrorWithCode. Any
                    // other exception, or one with a message, supplies its own message.
                    string errorMessage = cce != null && String.IsNullOrWhiteSpace(pOperation.Document.Account.CurrentState.Exception.Message) ?
                        String.Format(Resources.ServerErrorWithCode, cce.Code) : pOperation.Document.Account.CurrentState.Exception.Message;
                    pOperation.State = SyncOperationState.Exception;
                    pOperation.Exception = new Exception(errorMessage);
                    if (pOperation.SyncFile != null)
                    {
                        pOperation.SyncFile.State = SyncStateType.Exception;
                    }
                    Redline.Core.SyncManager.AddException(pOperation);
                }
                //let the operation clean up after itself
                pOperation.PostExecute();
                //notify interested parties that the operation is done, and include the operation in the event data
                SyncManager.DoSyncFileFinished(pOperation);
            }
        }
    }
}
