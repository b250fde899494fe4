/*
 * Describes the category for items downloaded from the cloud: a localized title, a fixed
 * description, the DownloadItem type and normal local priority, with no resolutions offered.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class DownloadItemCategory : SyncCategory
	{
		private const string CategoryDescription = "Download Item from Cloud";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.DownloadItemCategoryTitle;

		#region Constructor

		public DownloadItemCategory()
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
				return SyncCategoryType.DownloadItem;
			}
		}

		public override SyncOperationPriority Priority
		{
			get
			{
				return SyncOperationPriority.LocalNormal;
			}
		}

		#endregion
	}
}
