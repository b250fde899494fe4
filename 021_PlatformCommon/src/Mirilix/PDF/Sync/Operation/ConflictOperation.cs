/*
 * Base for operations that halt on a conflict until a resolution is chosen. The constructor makes
 * sure a sync record exists, building one from the document when none is passed, and marks it
 * Conflict in the store. A resolution arrives through Invalidate or ProcessSyncResolution, which
 * store it and notify the sync manager. Execute runs it only while ConflictResolved is false.
 * PreExecute and PostExecute run the base steps only once ConflictResolved is true.
 */
using System.Threading;
using Resources = Mirilix.Apple.Resources;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.PDF.Sync.Operation
{
	public abstract class ConflictOperation : SyncOperation
	{
		/// <summary>
		/// Shown as Description. Subclasses set the first text, and ProcessSyncResolution replaces
		/// it with the resolution's name.
		/// </summary>
		protected string m_sOperationDescription;

		protected ConflictOperation(ACloudStorageDocument pDocument, ISyncFile pSyncFile, ISyncConnection pSyncConnection, CancellationToken pToken)
			: base(pDocument, pToken, pSyncConnection)
		{

			SyncFile = pSyncFile;
			if (SyncFile == null)
			{
				SyncFile = Mirilix.Framework.Redline.Core.SyncManager.DataStore.CreateSyncFile(pSyncConnection);
				SyncFile.Path = pDocument.Path;
				SyncFile.Name = pDocument.Name;
				SyncFile.FullLocalFile = pDocument.FullLocalFile;
			}

			if (SyncFile != null)
			{
				SyncFile.State = SyncStateType.Conflict;
				Mirilix.Framework.Redline.Core.SyncManager.DataStore.Update(SyncFile);
			}

		}

		public ISyncResolution ConflictResolution { get; set; }

		/// <summary>
		/// Sets ConflictResolved before ProcessSyncResolution runs, so a later Execute does not run
		/// this resolution. A null resolution only resets the state to Ready.
		/// </summary>
		public override void Invalidate(ISyncResolution pResolution)
		{
			State = SyncOperationState.Ready;
			if (pResolution != null)
			{
				ConflictResolution = pResolution;
				ConflictResolved = true;
				ProcessSyncResolution(pResolution);
			}
		}
		public override string Description => m_sOperationDescription;

		public override bool IsConflict => true;

		public override bool MarkedForResolve => ConflictResolution != null;

		public override bool HasProgress => MarkedForResolve;

		public override SyncOperationPriority Priority => SyncOperationPriority.LocalUrgent;

		/// <summary>
		/// When not executing, the icon shows resolved or conflict. While executing, there is no
		/// icon once resolved, and the conflict icon otherwise.
		/// </summary>
		public override string Icon => State != SyncOperationState.Executing
			? MarkedForResolve ? Resources.Resources.ConflictResolvedIcon : Resources.Resources.ConflictOperationIcon
			: MarkedForResolve ? null : Resources.Resources.ConflictOperationIcon;

		public override SyncStateType GetState() => SyncStateType.Conflict;

		public virtual void ProcessSyncResolution(ISyncResolution pResolution)
		{
			if (State == SyncOperationState.Executing)
				State = SyncOperationState.Ready;
			m_sOperationDescription = pResolution.Name;
			ConflictResolution = pResolution;
			SyncManager.DoSyncConflictResolved(this);
		}

		public override void Execute()
		{
			// A skip leaves ConflictResolved false, so the base steps stay skipped and the
			// resolution runs again on the next Execute.
			if (ConflictResolution != null && !ConflictResolved)
			{
				ConflictResolution.Execute(this);
				if (!(ConflictResolution is SkipConflictResolution))
					ConflictResolved = true;
			}
		}

		public override void PostExecute()
		{
			if (ConflictResolved)
				base.PostExecute();
		}

		public override void PreExecute()
		{
			if (ConflictResolved)
				base.PreExecute();
		}
	}
}
