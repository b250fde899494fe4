/*
 * Starts repeating sync passes for a whole account or a single document, and turns sync on or off
 * for a document chosen by the user. Each sync pass builds a new queue and a new sync job, loads
 * the job's connections and runs it. The job's callback schedules the same method again on the
 * main thread, so passes keep following one another. ToggleSyncSelection first makes sure the
 * document has a sync file. It then either sets an exclusion under a synced parent or registers or
 * removes the document as a sync entity of its own.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;
using Mirilix.Framework;
using Mirilix.PDF.Database;
using System.IO;
using Mirilix.Framework.Util;

namespace PlatformCommon
{
    public class SyncingModel : ISyncingModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlatformCommon.SyncingModel"/> class.
        /// </summary>
        public SyncingModel()
        {
        }

        /// <summary>
        /// Starts the sync. ATTENTION: method is recursive
        /// </summary>
        /// <param name="pAccount">P account.</param>
        /// <param name="pComplete">P complete.</param>
        public void StartSyncOnAccount(ACloudStorageAccount pAccount, Action pComplete)
        {
            // A new queue and job are built on every pass, so nothing from one pass is kept in
            // this object for the next.
            var dataStore = Mirilix.Framework.Redline.Factory.TaskFactory.CreateQueue("com.mirilix.sync");

            var job = new Mirilix.PDF.Sync.SyncJob(pAccount, dataStore, pComplete);
            job.LoadConnections();
            // The callback calls this method again on the main thread, so each time it runs
            // another full account pass starts with the same completion action.
            job.ExecuteSyncAsync(false, null, () =>
            {
                MainThreadInvoker.ExecuteOnMainThread(() => {
                    StartSyncOnAccount(pAccount, pComplete);
                }, false);
            });
        }

        /// <summary>
        /// Starts the sync on document. ATTENTION: method is recursive
        /// </summary>
        /// <param name="pDocument">P document.</param>
        /// <param name="pComplete">P complete.</param>
        public void StartSyncOnDocument(ACloudStorageDocument pDocument, Action pComplete)
        {
            var dataStore = Mirilix.Framework.Redline.Factory.TaskFactory.CreateQueue("com.mirilix.sync");

            // create new job for document
            var job = new Mirilix.PDF.Sync.SyncJob(pDocument.Account, dataStore, pComplete);
            job.LoadConnections();
            // The sync is limited to this document's own connection. The callback repeats it in
            // the same way as the account sync.
            job.ExecuteSyncAsync(false, new List<Mirilix.PDF.Sync.ISyncConnection>() { pDocument.SyncConnection }, () => 
        {
                MainThreadInvoker.ExecuteOnMainThread(() =>
                {
                    StartSyncOnDocument(pDocument, pComplete);
                }, false);
            });
        }

        /// <summary>
        /// Toggles the sync selection.
        /// </summary>
        /// <param name="pDocument">P document.</param>
        /// <param name="pIsSelected">If set to <c>true</c> p is selected.</param>
        public void ToggleSyncSelection(ACloudStorageDocument pDocument, bool pIsSelected)
        {
            // Built from the document's current name, path and account, and used below as its
            // connection or sync entity.
            var value = new SyncConnection
            {
                Name = pDocument.Name,
                Path = pDocument.Path,
                IsDirectory = pDocument.IsDirectory,
                AccountHash = pDocument.Account.Hash,
                ServiceName = pDocument.Account.Name
            };

            // make sure document has a syncfile attached
            if (pDocument.SyncFile == null)
                pDocument.LoadSyncFile();
            // Still no sync file after trying to load one means the document was never tracked, so
            // one is created here.
            if (pDocument.SyncFile == null)
            {
                pDocument.CreateSyncFile(value);
                // Since the log-in process synchronizes documents to establish a common baseline for checking for 
                // changes later. This process is similar, but it operates directly on any file selected by the user.
                if ((pDocument.IsDirectory && Directory.Exists(pDocument.FullLocalFile)) ||
                   (!pDocument.IsDirectory && File.Exists(pDocument.FullLocalFile)))
                {
                    // An existing local copy is marked New and saved, giving later change checks a
                    // starting point as the log-in sync does.
                    pDocument.SyncFile.FileState = FileStateType.New;
                    Redline.Core.SyncManager.DataStore.Update(pDocument.SyncFile);
                }
            }

            var parentEntity = Redline.Core.SyncManager.FindParent(pDocument);

            // Under a synced parent, selection only adds or removes an exclusion for this document
            // instead of creating a sync entity of its own.
            if (parentEntity != null)
            {
                // IsBusy is set and cleared around the connection and exclusion changes in the
                // same call.
                pDocument.IsBusy = true;

                if (pIsSelected)
                {
                    pDocument.SyncConnection = value;
                    pDocument.LoadOrCreateSyncFile();
                    Redline.Core.SyncManager.DataStore.RemoveExclusion(pDocument);
                }
                else
                {
                    pDocument.SyncConnection = null;
                    Redline.Core.SyncManager.DataStore.AddExclusion(pDocument);
                }

                pDocument.IsBusy = false;
            }
            else if (pIsSelected)
            {
                pDocument.SyncConnection = value;
                // With no synced parent, the document becomes its own sync entity.
                Redline.Core.SyncManager.DataStore.AddSyncEntity(value);
                pDocument.LoadOrCreateSyncFile();

                var pChildren = Redline.Core.SyncManager.DataStore.FindChildren(value);

                // Child entities are removed because the new entity already covers them.
                foreach (var child in pChildren)
                    Redline.Core.SyncManager.DataStore.RemoveSyncEntity(child);
            }
            else
            {
                // The entity is removed using the current connection before that connection is
                // cleared.
                Redline.Core.SyncManager.DataStore.RemoveSyncEntity(pDocument.SyncConnection);
                pDocument.SyncConnection = null;
            }
        }
    }
}
