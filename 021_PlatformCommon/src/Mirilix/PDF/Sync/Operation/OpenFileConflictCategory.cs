/*
 * Defines the urgent open-file conflict category, whose only resolution is CloseFileResolution.
 */
using System.Collections.Generic;
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class OpenFileConflictCategory : SyncCategory
	{
		private const string CategoryDescription = "File Open Warning";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.FileOpenConflictCategoryTitle;

		/// <summary>
		/// A single-entry list created per instance and returned itself by GetPossibleResolutions,
		/// so all callers share it and any of them can change it.
		/// </summary>
		List<ISyncResolution> m_oResolutions;

		public OpenFileConflictCategory()
			: base()
		{
			m_oResolutions = new List<ISyncResolution>();
			m_oResolutions.Add(new CloseFileResolution());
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
				return SyncCategoryType.OpenFileConflict;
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
