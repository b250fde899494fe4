/*
 * Represents a conflict over checked-out files in the check-in category, so its resolutions are
 * check in, undo checkout and skip. Its description starts as the localized checked-out-files text
 * until a chosen resolution's name replaces it.
 */
using System.Threading;
using Resources = Mirilix.Apple.Resources;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.PDF.Sync.Operation
{
	public class CheckinConflictOperation : ConflictOperation
	{
		private const string OperationName = "Checked Out Files Conflict";
		private static readonly ISyncCategory CheckedOutCategory = SyncCategory.GetCategory(SyncCategoryType.Checkin);

		public CheckinConflictOperation(ACloudStorageDocument pDocument, ISyncFile pSyncFile, ISyncConnection pSyncConnection, CancellationToken pToken)
			: base(pDocument, pSyncFile, pSyncConnection, pToken)
		{
			SetCategory(CheckedOutCategory);
			m_sOperationDescription = Resources.Resources.CheckedOutFiles;
		}

		public override string Name => OperationName;

		/// <summary>
		/// Unlike the base icon, this ignores whether the operation is executing.
		/// </summary>
		public override string Icon => MarkedForResolve ? Resources.Resources.ConflictResolvedIcon : Resources.Resources.CheckedOutConflictIcon;
	}
}
