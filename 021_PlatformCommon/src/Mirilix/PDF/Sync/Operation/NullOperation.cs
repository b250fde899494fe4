/*
 * A do-nothing ISyncOperation. Every method is empty; Document, Category and Icon return null;
 * every flag reports false; and the settable properties only store what is assigned. When
 * SyncOperationConductor runs it, the null Document skips the account-state check, so it keeps the
 * State the conductor assigned unless Exception was set.
 */
using System;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.PDF.Sync.Operation
{
    public class NullOperation : ISyncOperation
    {
        private const string OperationName = "Null";
        private const string OperationDescription = "Null Operation";

        public NullOperation()
        {
        }

        public string Name
        {
            get { return OperationName; }
        }

        public string Description
        {
            get { return OperationDescription; }
        }

        public ISyncCategory Category
        {
            get { return null; }
        }

        public void Execute()
        {
        }

        public void PreExecute()
        {
        }

        public void PostExecute()
        {
        }

        public void SetCategory(ISyncCategory pCategory)
        {
        }

        public ISyncFile SyncFile { get; set; }

        public ISyncConnection SyncConnection { get; set; }

        /// <summary>
        /// Code that reads members through Document, as SyncOperation.Account and the resolution
        /// classes do, cannot be given this operation.
        /// </summary>
        public ACloudStorageDocument Document
        {
            get { return null; }
        }

        /// <summary>
        /// Unlike in SyncOperation, this is a stored value and is not derived from State.
        /// </summary>
        public bool IsExecuting { get; set; }

        public bool HasProgress
        {
            get { return false; }
        }

        public SyncOperationPriority Priority
        {
            get { return SyncOperationPriority.LocalNormal; }
        }

        public bool IsConflict
        {
            get { return false; }
        }

        public Exception Exception { get; set; }
        public string Icon
        {
            get { return null; }
        }
        public SyncOperationState State { get; set; }
        public bool ConflictResolved { get; set; }
        public bool MarkedForResolve
        {
            get { return false; }
        }

        public bool IsWarning
        {
            get { return false; }
        }

        public string CheckInComment { get; set; }
        public System.Threading.CancellationToken Token { get; set; }

        public bool IsDownload
        {
            get { return false; }
        }

        public void Invalidate(ISyncResolution pResolution)
        {
            return;
        }

        public override string ToString()
        {
            return string.Format("NullOperation");
        }

        public void Cancel()
        {
        }

        /// <summary>
        /// Always false, and Cancel does nothing, because there is no token source to cancel; Token
        /// is whatever a caller assigns.
        /// </summary>
        public bool IsCancelled
        {
            get { return false; }
        }
    }
}
