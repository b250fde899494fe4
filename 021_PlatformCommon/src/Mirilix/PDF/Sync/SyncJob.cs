/*
 * Runs a sync for one cloud account. ExecuteSyncAsync makes sure the account is logged in, then
 * queues the actual sync on the given queue. LoadConnections builds the model list, and each
 * model's IsSkipped flag decides whether that connection is dropped from the run. After the sync
 * manager returns, the optional finish callback runs inside the same queued work.
 */
using System.Collections.Generic;
using SelleTro.Tasks;
using Mirilix.Framework.Doc.Interface;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Sync
{
    public class SyncJob
    {
        /// <summary>
        /// Null until LoadConnections runs; GetSkippedConnections and ExecuteSync depend on it
        /// being loaded first.
        /// </summary>
        private List<SyncConnectionModel> m_oConnections;
        protected IQueue m_oSyncQueue;
        protected System.Action _onSyncFinished;

        public SyncJob(ACloudStorageAccount pActiveAccount, IQueue pSyncQue)
        {
            ActiveAccount = pActiveAccount;
            m_oSyncQueue = pSyncQue;
            _onSyncFinished = null;
        }

        public SyncJob(ACloudStorageAccount pActiveAccount, IQueue pSyncQue, System.Action pAction)
        {
            ActiveAccount = pActiveAccount;
            m_oSyncQueue = pSyncQue;
            _onSyncFinished = pAction;
        }

        public ACloudStorageAccount ActiveAccount { get; protected set; }

        public List<SyncConnectionModel> Connections
        {
            get
            {
                return m_oConnections;
            }
        }

        /// <summary>
        /// Collects the connections whose model is flagged IsSkipped; it throws if LoadConnections
        /// has not filled m_oConnections yet.
        /// </summary>
        public List<ISyncConnection> GetSkippedConnections()
        {
            List<ISyncConnection> skippedConnections = new List<ISyncConnection>();
            foreach (SyncConnectionModel connModel in m_oConnections)
            {
                if (connModel.IsSkipped)
                {
                    skippedConnections.Add(connModel.SyncConnection);
                }
            }
            return skippedConnections;
        } 

        /// <summary>
        /// If the account is not logged in, the queuing step is handed to the authenticator to run
        /// afterwards; otherwise it runs at once. In both cases ExecuteSync itself runs later on
        /// the sync queue.
        /// </summary>
        public void ExecuteSyncAsync(bool pPreview, List<ISyncConnection> pSyncConnections, System.Action pPostReauthenticateAction)
        {
            System.Action _postAuthenticationAction = () => {
                m_oSyncQueue.Start(() =>
                {
                    ExecuteSync(pPreview, pSyncConnections, pPostReauthenticateAction);
                });
            };

            if (!ActiveAccount.IsLoggedIn)
            {
                Redline.Factory.CloudAccountAuthenticator.Authenticate(ActiveAccount, _postAuthenticationAction, () => { }, true);
            }
            else _postAuthenticationAction();
        }

        /// <summary>
        /// A null list means every stored connection for the account. When a list is given, skipped
        /// connections are removed from that same list object, so the caller's list is changed.
        /// </summary>
        private void ExecuteSync(bool pPreview, List<ISyncConnection> pSyncConnections, System.Action pPostReauthenticateAction)
        {
            //Sync connections if no other list is given
            if (pSyncConnections == null)
            {
                pSyncConnections = Redline.Core.SyncManager.DataStore.GetSyncConnections(ActiveAccount);
            }

            //Get and remove any skipped sync conns
            List<ISyncConnection> skippedConnections = GetSkippedConnections();
            if (skippedConnections != null)
            {
                // Removals are collected first because removing from a list while enumerating it
                // throws.
                List<ISyncConnection> toRemoveConnections = new List<ISyncConnection>();

                foreach (ISyncConnection conn in pSyncConnections)
                {
                    if (Redline.Core.SyncManager.IsSkipped(skippedConnections, conn, ActiveAccount))
                    {
                        toRemoveConnections.Add(conn);
                    }
                }

                foreach (ISyncConnection con in toRemoveConnections)
                {
                    pSyncConnections.Remove(con);
                }
            }

            Redline.Core.SyncManager.Sync(ActiveAccount, pSyncConnections, pPostReauthenticateAction, pPreview);

            // The finish callback runs only after Sync returns, inside the same queued work.
            if (_onSyncFinished != null)
                _onSyncFinished();
        }
        
        /// <summary>
        /// Rebuilds the models from the data store on every call, so any IsSkipped flags set
        /// earlier are lost.
        /// </summary>
        public void LoadConnections()
        {
            List<ISyncConnection> con = Redline.Core.SyncManager.DataStore.GetSyncConnections(ActiveAccount);
            m_oConnections = new List<SyncConnectionModel>();

            foreach (ISyncConnection co in con)
                m_oConnections.Add(new SyncConnectionModel { SyncConnection = co });
        }
    }
}
