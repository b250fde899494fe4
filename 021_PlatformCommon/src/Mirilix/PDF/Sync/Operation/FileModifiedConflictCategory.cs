/*
 * Defines the urgent file-modified conflict category, which offers the local, server and keep-both
 * resolutions in that order.
 */
using System.Collections.Generic;
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class FileModifiedConflictCategory : SyncCategory
	{
		private const string CategoryDescription = "File Open Conflict";
		static readonly string CategoryName = Resources.Resources.FileModifiedConflictCategoryTitle;

		/// <summary>
		/// Built once per instance and returned as is by GetPossibleResolutions. SyncCategory keeps
		/// one shared instance per type, so a change made by any caller reaches all others, and the
		/// order here is the order callers receive.
		/// </summary>
		List<ISyncResolution> m_oResolutions;

		public FileModifiedConflictCategory()
			: base()
		{
			m_oResolutions = new List<ISyncResolution>();
			m_oResolutions.Add(new LocalResolution());
			m_oResolutions.Add(new ServerResolution());
			m_oResolutions.Add(new KeepBothResolution());
		}

		#region ISyncCategory Members

		public override List<ISyncResolution> GetPossibleResolutions()
		{
			return m_oResolutions;
		}

		public override string Name
		{
			get
			{
				return CategoryName;
			}
		}

		public override string Description
		{
			get
			{
				return CategoryDescription;
			}
		}

		public override SyncCategoryType CategoryType
		{
			get
			{
				return SyncCategoryType.FileModifiedConflict;
			}
		}

		public override SyncOperationPriority Priority
		{
			get
			{
				return SyncOperationPriority.LocalUrgent;
			}
		}

		#endregion
	}
}
