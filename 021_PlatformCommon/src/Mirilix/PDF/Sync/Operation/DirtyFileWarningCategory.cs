/*
 * Describes the urgent unsaved-changes warning category with a localized title, a fixed
 * description and the UnsavedChangesWarning type. It offers no resolutions, keeping the base
 * class's empty list.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class DirtyFileWarningCategory : SyncCategory
	{
		private const string CategoryDescription = "Unsaved Changes Warning";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.UnsavedChangesCategoryTitle;

		public DirtyFileWarningCategory()
		{
		}

		#region ISyncCategory Members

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
				return SyncCategoryType.UnsavedChangesWarning;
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
