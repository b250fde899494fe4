/*
 * Describes the urgent category under which exceptions are grouped: a localized title, a fixed
 * description and the Exception type, with no resolutions offered.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class ExceptionCategory : SyncCategory
	{
		private const string CategoryDescription = "Exception";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.ExceptionCategoryTitle;

		#region Constructor

		public ExceptionCategory()
		{
		}

		#endregion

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
				return SyncCategoryType.Exception;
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
