/*
 * Describes the upload category for modified local documents: a localized title, a fixed
 * description, the UploadItem type and LocalHigh priority, with no resolutions offered.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class UploadItemCategory : SyncCategory
	{
		private const string CategoryDescription = "Upload modified local document to the cloud";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.UploadLocalFileCategoryTitle;

		public UploadItemCategory()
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
				return SyncCategoryType.UploadItem;
			}
		}

		public override SyncOperationPriority Priority
		{
			get
			{
				return SyncOperationPriority.LocalHigh;
			}
		}
		#endregion
	}
}
