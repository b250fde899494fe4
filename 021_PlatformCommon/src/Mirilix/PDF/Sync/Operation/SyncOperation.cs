/*
 * Base for queued sync operations. It holds the document, its sync record and connection, the
 * State that SyncOperationConductor reads and writes, and a token that links the caller's token to
 * one the operation can cancel itself. The conductor calls PreExecute, Execute, then PostExecute.
 * The default PreExecute stamps the record with GetState and saves it, and the default PostExecute
 * reloads the record and, through HandleException, marks it Exception or Ready.
 * RecursivelySyncFolders lets subclasses create parent folders still marked New before they act on
 * a document.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Threading;

using TelbeNix;
using Mirilix.Framework.Doc.Interface;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using Mirilix.Apple.Resources;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync.Operation
{
	public abstract class SyncOperation : ISyncOperation
	{
		public virtual ISyncCategory Category { get; private set; }

        public System.Threading.CancellationToken Token { get; set; }

		/// <summary>
		/// Owned by this operation. Cancel signals it, which cancels Token without touching the
		/// caller's token.
		/// </summary>
		private CancellationTokenSource m_oOperationTokenSource;
		private CancellationTokenSource m_oLinkedTokenSource;

		protected SyncOperation(ACloudStorageDocument pDocument, System.Threading.CancellationToken pToken, ISyncConnection pSyncConnection)
		{
			Document = pDocument;
			State = SyncOperationState.Queued;
			SyncConnection = pSyncConnection;
			m_oOperationTokenSource = new CancellationTokenSource();
			// Token is cancelled when either the caller's pToken or this operation's own source is
			// cancelled.
			m_oLinkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(pToken, m_oOperationTokenSource.Token);
			Token = m_oLinkedTokenSource.Token;
		}

		public ISyncFile SyncFile { get; set; }

        public ISyncConnection SyncConnection { get; set; }

        /// <summary>
        /// Read from Document each time, so a null Document makes this throw.
        /// </summary>
        public ACloudStorageAccount Account
        {
            get { return Document.Account; }
        }

        public ACloudStorageDocument Document { get; set; }

        /// <summary>
        /// Derived from State; there is no separate flag.
        /// </summary>
        public bool IsExecuting
        {
            get { return State == SyncOperationState.Executing; }
        }

        public Exception Exception { get; set; }

		public bool IsCancelled { get; private set; }

		public SyncOperationState State { get; set; }

        public string CheckInComment { get; set; }

        public virtual bool IsDownload
        {
            get { return false; }
        }

        public virtual bool HasProgress
        {
            get { return true; }
        }

        public abstract string Name { get; }
        public abstract string Description { get; }

        public virtual SyncOperationPriority Priority
        {
            get { return SyncOperationPriority.LocalNormal; }
        }

        public virtual bool IsConflict
        {
            get { return false; }
        }

        public virtual bool IsWarning
        {
            get { return false; }
        }

        public virtual bool MarkedForResolve
        {
            get { return false; }
        }

        public bool ConflictResolved { get; set; }

        public virtual string Icon
        {
            get { return "Images/Sync/conflict.png"; }
        }

        public virtual void SetCategory(ISyncCategory pCategory)
        {
            Category = pCategory;
        }
	
		/// <summary>
		/// Subclasses return the pending state to show on the record, such as PendingDownload or
		/// Uploading, and the default PreExecute writes it.
		/// </summary>
		public virtual SyncStateType GetState()
        {
            return SyncStateType.Executing;
        }

        public virtual void Execute()
        {
        }

        public virtual void PreExecute()
        {
            State = SyncOperationState.Executing;
            if (SyncFile != null)
            {
                SyncFile.State = GetState();
                Redline.Core.SyncManager.DataStore.Update(SyncFile);
            }
        }

        public void RecursivelySyncFolders()
        {
            // Folder creation uses CancellationToken.None, so cancelling this operation does not
            // stop it. Each folder operation gets only Execute and PostExecute, without
            // PreExecute.
            var folders = GetNewParentFolders(this.Document);
            foreach (var folder in folders)
            {
                var createFolderOp = new CreateFolderSyncOperation(folder, System.Threading.CancellationToken.None, null);
                createFolderOp.Execute();
                createFolderOp.PostExecute();
            }
        }

        private List<ACloudStorageDocument> GetNewParentFolders(ACloudStorageDocument pDocument)
        {
            List<ACloudStorageDocument> folders = new List<ACloudStorageDocument>();
            GetParentFolders(folders, pDocument);
            return folders;
        }

        /// <summary>
        /// Recurses upward from pDocument and collects only the unbroken chain of entries whose
        /// record is New. It stops at "/" or at the first entry that is missing or not New; for a
        /// Path of "/A/B", the lookup is for entry "B" in directory "/A". Each hit is inserted at
        /// index 0, so the list runs from the outermost new folder inward and parents are created
        /// before children.
        /// </summary>
        private void GetParentFolders(List<ACloudStorageDocument> pFolders, ACloudStorageDocument pDocument)
        {
            if (pDocument.Path == "/")
            {
                return;
            }
            var directory = Path.GetDirectoryName(pDocument.Path);
            var filename = Path.GetFileName(pDocument.Path);
            var file = Redline.Core.SyncManager.DataStore.FindFile(directory, filename, pDocument.Account.Hash);
            if (file != null && file.FileState == FileStateType.New)
            {
                var newDocument = pDocument.Account.CreateCloudStorageDocument(pDocument.Path);
                pFolders.Insert(0, newDocument);
                GetParentFolders(pFolders, newDocument);
            }
        }
		/// <summary>
		/// Finishes the record's cycle. With Exception set, both the record and the operation go to
		/// Exception. Otherwise the record goes to Ready and Normal, the operation to Ready, and
		/// the record leaves the modified-files list. The record is saved in both cases, and
		/// nothing happens without a SyncFile.
		/// </summary>
		public void HandleException()
		{
			if (SyncFile != null)
			{
				// Cancelled if we don't check for this and transition to ready state
				if (Exception != null)
				{
					SyncFile.State = SyncStateType.Exception;
					State = SyncOperationState.Exception;
				}
				else
				{
					SyncFile.State = SyncStateType.Ready;
					State = SyncOperationState.Ready;
					SyncFile.FileState = FileStateType.Normal;
					Redline.Factory.FileAccessFactory.FileAccessViewModel.DeleteModifiedSyncFile(SyncFile);
				}

				Redline.Core.SyncManager.DataStore.Update(SyncFile);
			}
		}

        public virtual void PostExecute()
        {
            // Skipped when Token is cancelled or State is already Exception, which the conductor
            // sets on failure, so HandleException is not reached on those paths.
            if (!Token.IsCancellationRequested && State != SyncOperationState.Exception && SyncFile != null)
            {
                // Replaces the held record with the stored one, found by path, name and account
                // hash. If none is found, SyncFile becomes null and HandleException does nothing.
                SyncFile = Redline.Core.SyncManager.DataStore.FindFile(SyncFile.Path, SyncFile.Name, SyncFile.AccountHash);
                HandleException();
            }
        }

		/*
		 * Invalidate the operation so that is has to be executed again to properly resolve the conflict
		 */ 
		public virtual void Invalidate(ISyncResolution pResolution)
		{
			State = SyncOperationState.Ready;
		}

		/// <summary>
		/// Only this operation's own source is cancelled, so the caller's token, and any other
		/// operation linked to it, is not cancelled.
		/// </summary>
		public void Cancel()
		{
			IsCancelled = true;
			m_oOperationTokenSource.Cancel();
		}
	}
}
