/*
 * A warning-only sync operation that flags a document with unsaved changes. IsWarning is true, and
 * Execute, PreExecute and PostExecute do nothing, so running it through SyncOperationConductor
 * touches no sync record; it only changes the operation's State and raises the started and
 * finished events.
 */
using Mirilix.Apple.Resources;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.PDF.Sync.Operation
{
	public class DirtyFileWarningOperation : SyncOperation
	{
		private const string OperationName = "Unsaved Changes Warning";
		private static readonly ISyncCategory UnsavedChangesFileCategory = SyncCategory.GetCategory(SyncCategoryType.UnsavedChangesWarning);

		public DirtyFileWarningOperation(ACloudStorageDocument pDocument, ISyncFile pSyncFile, ISyncConnection pSyncConnection, System.Threading.CancellationToken pToken) : base(pDocument, pToken, pSyncConnection)
        {
			SetCategory(UnsavedChangesFileCategory);
        }

		public override void SetCategory(ISyncCategory pCategory)
		{
			base.SetCategory(pCategory);
		}

		public override string Name
		{
			get { return OperationName; }
		}

		public override string Description
		{
			// Unlike Name, which is a constant, the text comes from the resource table.
			get { return Resources.FileHasUnsavedChanges; }
		}

		public override bool IsWarning
		{
			get { return true; }
		}

		public override void Execute()
		{
			return;
		}
	
		public override void PostExecute()
		{
			return;
		}

		public override void PreExecute()
		{
			return;
		}
	}
}
