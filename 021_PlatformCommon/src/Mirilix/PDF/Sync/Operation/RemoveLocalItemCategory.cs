/*
 * Describes the remove-local-item category: a localized title, a fixed description, the
 * RemoveLocalItem type and LocalHigh priority, which it shares with the upload category. It offers
 * no resolutions.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class RemoveLocalItemCategory : SyncCategory
	{
		private const string CategoryDescription = "Remove Local Item";
		/// <summary>
		/// Read from resources once, at type initialization, so later resource changes are not
		/// seen.
		/// </summary>
		static readonly string CategoryName = Resources.Resources.RemoveFromLocalCategoryTitle;


		#region Constructor

		public RemoveLocalItemCategory()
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
				return SyncCategoryType.RemoveLocalItem;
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
