/*
 * Describes the keep-both category at normal local priority, with a localized title, a fixed
 * description and the KeepBoth type. It offers no resolutions of its own, unlike the
 * KeepBothResolution listed by the file-modified conflict category.
 */
using Resources = Mirilix.Apple.Resources;

namespace Mirilix.PDF.Sync.Operation
{
	public class KeepBothCategory : SyncCategory
	{
		private const string CategoryDescription = "Keep Cloud and Local Version";
		static readonly string CategoryName = Resources.Resources.KeepBothCategoryTitle;


		public KeepBothCategory()
			: base()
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
				return SyncCategoryType.KeepBoth;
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
