/*
 * Defines the urgent check-in conflict category, which offers three resolutions: check in, undo
 * checkout and skip.
 */
using System.Collections.Generic;
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class CheckinCategory : SyncCategory
	{
		private const string CategoryDescription = "Project Checkin Conflict";
		static readonly string CategoryName = Resources.Resources.CheckinConflictCategoryTitle;

		/// <summary>
		/// Built once per instance, and GetPossibleResolutions returns this same list. SyncCategory
		/// shares one instance per type, so a caller that changes the list changes what every later
		/// caller sees. The order here is the order callers receive.
		/// </summary>
		List<ISyncResolution> m_oResolutions;

		public CheckinCategory()
			: base()
		{
			m_oResolutions = new List<ISyncResolution>();
			m_oResolutions.Add(new CheckinResolution());
			m_oResolutions.Add(new UndoCheckOutResolution());
			m_oResolutions.Add(new SkipConflictResolution());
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
				return SyncCategoryType.Checkin;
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
