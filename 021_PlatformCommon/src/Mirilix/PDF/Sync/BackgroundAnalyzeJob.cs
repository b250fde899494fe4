/*
 * A sync job whose account, queue and finish callback can be replaced after construction through
 * ChangeAnalyzeJob, so the same instance can run again with different settings.
 */
using Mirilix.Framework.Doc.Interface;
using SelleTro.Tasks;

namespace Mirilix.PDF.Sync
{
    public class BackgroundAnalyzeJob : SyncJob
    {
        public BackgroundAnalyzeJob(ACloudStorageAccount pActiveAccount, IQueue pSyncQue, System.Action pAction) : base(pActiveAccount, pSyncQue, pAction)
        {
        }

        public void ChangeAnalyzeJob(ACloudStorageAccount pActiveAccount, IQueue pSyncQue, System.Action pAction)
        {
            ActiveAccount = pActiveAccount;
            m_oSyncQueue = pSyncQue;
            _onSyncFinished = pAction;
        }
    }
}
