/*
 * Serves as the sync database front end: each method wraps its arguments in a query or command
 * object and hands it to the DataStoreConductor, which runs it and returns the typed result.
 * Beside the store, the class keeps a cached list of sync connections and a separate counter. Both
 * are loaded once in the constructor and then adjusted by the add, remove, insert and delete
 * calls, so they only mirror changes made through this instance. Lookups such as finding files,
 * parents, children and exclusions go to the store each time rather than to the cache. The Create
 * methods only build objects in memory and persist nothing.
 */
using Mirilix.PDF.Sync;
using System.Collections.Generic;
using Mirilix.Core.Sync;

using Mirilix.Framework.Doc.Interface;

namespace Mirilix.PDF.Database
{
    public class SyncDataStore : ISyncDataStore
    {
        #region Private Members

        /// <summary>
        /// Counter kept apart from the list: it starts at the list's Count, then moves by exactly
        /// one per add or remove call, whatever the list itself gains or loses.
        /// </summary>
        private int m_iSyncCount;
        /// <summary>
        /// Cache of connections, never null after construction; Insert and AddSyncEntity append to
        /// it, and removals drop entries matching on Path, Name and AccountHash.
        /// </summary>
        private List<ISyncConnection> m_oSyncConnections;

        #endregion

        public SyncDataStore()
        {
            // Conductor must be set first, because GetSyncConnections below runs its query through
            // it.
            this.Conductor = new DataStoreConductor();
            this.m_oSyncConnections = GetSyncConnections();
            // A null result from the store becomes an empty list, so the Count below and later Add
            // and RemoveAll calls need no null checks.
            if (m_oSyncConnections == null)
            {
                m_oSyncConnections = new System.Collections.Generic.List<ISyncConnection>();
            }
            this.m_iSyncCount = m_oSyncConnections.Count;
        }

        #region ISyncDataStore Implementation

        #region Properties

        public int SyncCount
        {
            get { return this.m_iSyncCount; }
        }

        /// <summary>
        /// Hands out the live list itself, so callers that change it change the cache without
        /// touching SyncCount.
        /// </summary>
        public List<ISyncConnection> CachedSyncConnections
        {
            get { return m_oSyncConnections; }
        }

        public DataStoreConductor Conductor {get; private set;}
 
        #endregion

        #region Methods

        #region ISyncConnection Related

        /// <summary>
        /// Reads every stored connection from the store on each call, unlike CachedSyncConnections,
        /// which returns what was loaded at construction plus later changes.
        /// </summary>
        public List<ISyncConnection> GetSyncConnections()
        {
            QuerySyncEntities query = new QuerySyncEntities();
            return this.Conductor.Execute<List<ISyncConnection>>(query);

        }
        public List<ISyncConnection> GetSyncConnections(ACloudStorageAccount pAccount)
        {
            QuerySyncEntities query = new QuerySyncEntities( pAccount );
            return this.Conductor.Execute<List<ISyncConnection>>(query);

        }
        
        //List of files in sync folders
        
        public List<ISyncFile> GetSyncFiles()
        {
            // The files of every account, as GetSyncConnections() gives every account's
            // connections; an account whose folder cannot be read adds none.
            List<ISyncFile> syncFiles = new List<ISyncFile>();
            foreach (ACloudStorageAccount account in Mirilix.Framework.Redline.Core.DocumentInterfaceManager.GetAccountsIncluding())
                syncFiles.AddRange(GetSyncFiles(account) ?? new List<ISyncFile>());
            return syncFiles;
        }

        public List<ISyncFile> GetSyncFiles(ACloudStorageAccount pAccount)
        {
            QuerySyncFiles query = new QuerySyncFiles(pAccount);
            return this.Conductor.Execute<List<ISyncFile>>(query);

        }

        public void AddSyncEntity(ISyncConnection pSyncEntity)
        {
            QueryAddSyncEntity query = new QueryAddSyncEntity(pSyncEntity);
            
            // The command's result is ignored, so the cache and counter are updated even though
            // the stored outcome is not checked.
            this.Conductor.Execute<DataStoreResult>(query);
            m_iSyncCount++; 

            m_oSyncConnections.Add( pSyncEntity );
        }

        public void RemoveSyncEntity(ISyncConnection pSyncEntity)
        {
            QueryRemoveSyncEntity query = new QueryRemoveSyncEntity(pSyncEntity);

            this.Conductor.Execute<DataStoreResult>(query);
            RemoveSyncConnection(pSyncEntity);
        }

        /// <summary>
        /// Decrements once per call but never below zero; RemoveAll then drops every cached entry
        /// equal on Path, Name and AccountHash, so two matching entries remove two items while the
        /// count falls by one, and no match still lowers it.
        /// </summary>
        private void RemoveSyncConnection(ISyncConnection pSyncConnection)
        {
            if (m_iSyncCount > 0) { m_iSyncCount--; }
            m_oSyncConnections.RemoveAll((ISyncConnection syncEntity) =>
            {
                return( syncEntity.Path == pSyncConnection.Path &&
                        syncEntity.Name == pSyncConnection.Name &&
                        syncEntity.AccountHash == pSyncConnection.AccountHash);
            });
        }

        /// <summary>
        /// Finds the connection recorded for the given document by querying the store, not the
        /// cached list.
        /// </summary>
        public ISyncConnection FindSyncEntity(ACloudStorageDocument pDocument)
        {
            QueryFindSyncEntity query = new QueryFindSyncEntity(pDocument);
            return this.Conductor.Execute<ISyncConnection>(query);
        }

        public ISyncConnection FindParent(ISyncConnection pChild)
        {
            QueryFindParent query = new QueryFindParent(pChild);
            return this.Conductor.Execute<ISyncConnection>(query);
        }

        public ISyncConnection FindParent(ACloudStorageDocument pDocument)
        {
            QueryFindParent query = new QueryFindParent(pDocument);
            return this.Conductor.Execute<ISyncConnection>(query);
        }

        /// <summary>
        /// Returns whatever list the store gives back for this parent; the cache is not consulted.
        /// </summary>
        public System.Collections.Generic.IList<ISyncConnection> FindChildren(ISyncConnection pParent)
        {
            QueryFindChildren query = new QueryFindChildren(pParent);
            return this.Conductor.Execute<System.Collections.Generic.IList<ISyncConnection>>(query);
        }


        public ISyncFile FindFile(ACloudStorageDocument pDocument)
        {
            QueryFindFile query = new QueryFindFile(pDocument);
            return this.Conductor.Execute<ISyncFile>(query);
        }

        public ISyncFile FindFile(string pPath, string pName, string pAccountHash)
        {
            QueryFindFile query = new QueryFindFile(pPath, pName, pAccountHash);
            return this.Conductor.Execute<ISyncFile>(query);
        }

        #endregion

        #region Generic Database Interface

        public void Insert<T>(T pFile)
            where T : class
        {
            DataStoreInsert<T> dataStoreInsert = new DataStoreInsert<T>(pFile);
            this.Conductor.Execute<DataStoreResult>(dataStoreInsert);

            // Only connection objects touch the cache; inserting a file or other type changes the
            // store alone.
            if (pFile is ISyncConnection)
            {
                m_iSyncCount++;
                m_oSyncConnections.Add(pFile as ISyncConnection);
            }
        }

        /// <summary>
        /// Updates never touch the cache, so a cached connection keeps its old values unless the
        /// caller changed that same object.
        /// </summary>
        public void Update<T>(T pFile)
            where T : class
        {
            DataStoreUpdate<T> dataStoreUpdate = new DataStoreUpdate<T>(pFile);
            this.Conductor.Execute<DataStoreResult>(dataStoreUpdate);
        }

        public void Delete<T>(T pFile)
            where T : class
        {
            DataStoreDelete<T> dataStoreDelete = new DataStoreDelete<T>(pFile);
            this.Conductor.Execute<DataStoreResult>(dataStoreDelete);

            if (pFile is ISyncConnection)
            {
                RemoveSyncConnection(pFile as ISyncConnection);
            }

        }

        /// <summary>
        /// Counts connections for the account in the store, so it may differ from SyncCount, which
        /// covers all accounts and only this instance's changes.
        /// </summary>
        public int GetConnectionCount(ACloudStorageAccount pAccount)
        {
            DataStoreGetConnectionCount connectionCount = new DataStoreGetConnectionCount(pAccount);
            DataStoreResult result = this.Conductor.Execute<DataStoreResult>(connectionCount);
            return result.IntegerResult;
        }

        /// <summary>
        /// Builds the connection in memory only; it has no ID until passed to Insert or
        /// AddSyncEntity.
        /// </summary>
        public ISyncConnection CreateSyncConnection(ACloudStorageDocument pDocument)
        {
            return new SyncConnection()
            {
                Name = pDocument.Name,
                Path = pDocument.Path,
                IsDirectory = pDocument.IsDirectory,
                AccountHash = pDocument.Account.Hash,
                ServiceName = pDocument.Account.Name
            };
        }

        public ISyncFile CreateSyncFile(ACloudStorageDocument pDocument, ISyncConnection pSyncConnection)
        {
            // For example, with no connection given, SyncConnectionID becomes -1; a
            // DocumentsFolderAccount document gets IsCloudFile false; missing Credentials give an
            // empty UserName. Every new file starts as PendingDownload.
            return new SyncFile()
            {
                AccountHash = pDocument.Account.Hash,
                SyncConnectionID = (pSyncConnection != null) ? pSyncConnection.ID : -1,
                Name = pDocument.Name,
                Path = pDocument.Path,
                ServerPath = pDocument.ServerPath,
                ServerModificationDate = pDocument.ServerModificationDate,
                LocalModificationDate = pDocument.LocalModificationDate,
                Revision = pDocument.Revision,
                IsDirectory = pDocument.IsDirectory,
                FileCount = pDocument.FileCount,
                FileSize = pDocument.FileSize,
                FullLocalFile = pDocument.FullLocalFile,
                IsCloudFile = !(pDocument.Account is DocumentsFolderAccount ),
                CloudServiceName = pDocument.Account.Name,
                UserName = pDocument.Account.Credentials != null ? pDocument.Account.Credentials.Username : string.Empty,
                RelativePath = pDocument.RelativePath,
                ServiceFilePathSimple = pDocument.ServiceFilePathSimple,
                State = SyncStateType.PendingDownload,
                CheckoutState = pDocument.CheckoutState.State,
                LocalCheckoutState = ACheckoutState.CheckoutStateEnu.NotCheckedOut //New files don't know whether they're checked out
            };
        }

        /// <summary>
        /// Minimal file that only ties a record to the connection's account and ID; every other
        /// field keeps its default.
        /// </summary>
        public ISyncFile CreateSyncFile(ISyncConnection pSyncConnection)
        {
            return new SyncFile()
            {
                AccountHash = pSyncConnection.AccountHash,
                SyncConnectionID = pSyncConnection.ID,
            };
        }

        #endregion

        #region Exclusion

        /// <summary>
        /// Exclusions are kept only in the store; nothing here caches them.
        /// </summary>
        public void AddExclusion(ACloudStorageDocument pDocument)
        {
            DataStoreAddExclusion addExclusion = new DataStoreAddExclusion(pDocument);
            this.Conductor.Execute<DataStoreResult>(addExclusion);
        }

        public void RemoveExclusion(ACloudStorageDocument pDocument)
        {
            DataStoreRemoveExclusion removeExclusion = new DataStoreRemoveExclusion(pDocument);
            this.Conductor.Execute<DataStoreResult>(removeExclusion);
        }

        public SyncExclusionType IsExcluded(ACloudStorageDocument pDocument)
        {
            DataStoreIsExcluded isExcluded = new DataStoreIsExcluded(pDocument);
            DataStoreResult result = this.Conductor.Execute<DataStoreResult>(isExcluded);
            // The store answers with an integer, which is cast directly to SyncExclusionType, so
            // the stored numbers must match that enum's values.
            return (SyncExclusionType)result.IntegerResult;
        }


        #endregion

        #endregion

        #endregion
    }
}
