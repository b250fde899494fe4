/*
 * Describes the sync category for items being added locally from the cloud: a localized title, a
 * fixed description, the AddLocalItem type and normal local priority, with no resolutions offered.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class AddLocalItemCategory : SyncCategory
	{
		private const string CategoryDescription = "Add item to shared set from cloud";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.PendingDownloadCategoryTitle;

		public AddLocalItemCategory()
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
				return SyncCategoryType.AddLocalItem;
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
