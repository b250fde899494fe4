/*
 * Conflict operation reported under the FileModifiedConflict category. It adds only its Name and a
 * description, taken from resources and stored in the base's m_sOperationDescription field;
 * everything else comes from ConflictOperation.
 */
using Mirilix.Framework.Doc.Interface;
using Foundation;
using Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
    public class FileModifiedConflictOperation : ConflictOperation
    {
        private const string OperationName = "File Modified Conflict";
        private static readonly ISyncCategory FileModifiedCategory = SyncCategory.GetCategory(SyncCategoryType.FileModifiedConflict);

        public FileModifiedConflictOperation(ACloudStorageDocument pDocument, ISyncFile pSyncFile, ISyncConnection pSyncConnection, System.Threading.CancellationToken pToken) : base(pDocument, pSyncFile, pSyncConnection, pToken)
        {
            SetCategory(FileModifiedCategory);
            // Assigned after the base constructor has run, so this text replaces any description
            // the base set.
            m_sOperationDescription = Resources.ServerLocalFileConflict;
        }

        public override string Name
        {
            get { return OperationName; }
        }
    }
}
