using System;
using TelbeNix;
using Mirilix.Core.Sync;
using Mirilix.PDF.Sync;
using CoreGraphics;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// interim impl of ACloudStorageDocument
    /// </summary>
    public class CloudDocument : ACloudStorageDocument
    {
        private string m_ID;

        /// <summary>
        /// generic constructor (mostly for disconnected use)
        /// </summary>
        /// <param name="pAccount"></param>
        /// <param name="pServerPath"></param>
        public CloudDocument(ACloudStorageAccount pAccount, string pServerPath)
            : base(pAccount, pServerPath)
        {
            // The entry's own sync connection is tried first; only when there is none is the
            // parent connection looked up.
            SyncConnection = Redline.Core.SyncManager.DataStore.FindSyncEntity(this);
            if (this.SyncConnection == null)
                ParentSyncConnection = Redline.Core.SyncManager.DataStore.FindParent(this);
        }
        /// <summary>
        /// the file service's own particularized file path
        /// </summary>
        public override string ServiceFilePathSimple
        {
            get
            {
                // ServerPath always starts with "/" once set, so the prefix is joined directly to
                // it.
                return this.Account.Prefix + ServerPath;
            }
        }
        /// <summary>
        /// who are you?
        /// </summary>
        /// <returns></returns>
        public override ICloudEntry GetCloudDocument()
        {
            return null;
        }

        /// <summary>
        /// underlying thing's id in string form
        /// </summary>
        public string ID
        {
            get
            {
                // The ID is loaded lazily. It stays null, and each read retries, until a sync
                // record with a FileID exists, unless it is set directly.
                if (m_ID == null)
                {
                    CacheID();
                }
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
        
        /// <summary>
        /// sets the ID from existing information (if any exists)
        /// </summary>
        public void CacheID()
        {
            if (SyncFile == null)
                LoadSyncFile();
            if (SyncFile != null && SyncFile.FileID != null)
                m_ID = SyncFile.FileID;
        }
        /// <summary>
        /// Creates a new sync file on the client corresponding to this entry (ideally, right after save or as an object comes into
        /// being.
        /// </summary>
        /// <param name="pSyncConnection"></param>
        public override void CreateSyncFile(ISyncConnection pSyncConnection = null)
        {
            ISyncDataStore ds = Redline.Core.SyncManager.DataStore;
            // The record is created, then initialized by the subclass hook, and only then
            // inserted, so the insert includes whatever InitializeSyncFile sets.
            this.SyncFile = ds.CreateSyncFile(this, pSyncConnection);
            InitializeSyncFile();

            ds.Insert(SyncFile);
        }

        /// <summary>
        /// Adds the fill, perpares to Delete, or whatever, on the local set of sync functionality.
        /// </summary>
        public override void UpdateModifiedSyncFile()
        {
            this.SyncFile = Redline.Core.SyncManager.DataStore.FindFile(this);

            if (this.SyncFile != null)
            {
                // A file still marked New stays New, so a file that was never uploaded is not
                // reported as Modified.
                if (this.SyncFile.FileState != FileStateType.New)
                    this.SyncFile.FileState = FileStateType.Modified;
                this.SyncFile.LocalModificationDate = DateTime.UtcNow;

            }
            else
            {
                // With no record yet, the entry is attached to its parent connection, since it has
                // no sync connection of its own.
                ISyncConnection parentSyncConnection = Redline.Core.SyncManager.DataStore.FindParent(this);
                CreateSyncFile(parentSyncConnection);
                this.SyncFile.FileState = FileStateType.New;
                this.SyncFile.CheckoutState = ACheckoutState.CheckoutStateEnu.NotUploadedToServer; // it's new, so no longer on the server at all, if it was deleted, it'll say deleted (thanks cloud)

            }
            // Both paths end up updating the store and adding to the modified list, including
            // right after the insert in CreateSyncFile.
            Redline.Core.SyncManager.DataStore.Update(SyncFile);
            Redline.Factory.FileAccessFactory.FileAccessViewModel.AddModifiedSyncFile(SyncFile);
        }

        /// <summary>
        /// is this source able to be added to a new session.
        /// </summary>
        public override bool CanBeAddedToSession
        {
            get
            {
                // Never allowed to be added to a session.
                return false; /* base implementation does not allow files without doc source */
            }
        }
    }
}
