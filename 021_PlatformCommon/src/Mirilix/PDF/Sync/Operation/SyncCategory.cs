/*
 * Base for sync categories and the registry of one shared instance per category type. The static
 * constructor builds a category for each of ten types. GetCategory returns that instance, so every
 * operation of a type shares it, and a type not registered throws KeyNotFoundException. Subclasses
 * supply the name, description, type and priority, and may override the empty resolution list.
 */
using System.Collections.Generic;

namespace Mirilix.PDF.Sync.Operation
{

	public abstract class SyncCategory : ISyncCategory
	{
		private static Dictionary<SyncCategoryType, ISyncCategory> s_oCategories;
		private SyncOperationPriority m_ePriority;

		static SyncCategory()
		{
			// Adding a second entry for the same type here would throw ArgumentException and fail
			// type initialization.
			s_oCategories = new Dictionary<SyncCategoryType, ISyncCategory>();
			s_oCategories.Add(SyncCategoryType.Exception, new ExceptionCategory());
			s_oCategories.Add(SyncCategoryType.AddLocalItem, new AddLocalItemCategory());
			s_oCategories.Add(SyncCategoryType.OpenFileConflict, new OpenFileConflictCategory());
			s_oCategories.Add(SyncCategoryType.FileModifiedConflict, new FileModifiedConflictCategory());
			s_oCategories.Add(SyncCategoryType.DownloadItem, new DownloadItemCategory());
			s_oCategories.Add(SyncCategoryType.RemoveLocalItem, new RemoveLocalItemCategory());
			s_oCategories.Add(SyncCategoryType.UploadItem, new UploadItemCategory());
			s_oCategories.Add(SyncCategoryType.KeepBoth, new KeepBothCategory());
			s_oCategories.Add(SyncCategoryType.Checkin, new CheckinCategory());
			s_oCategories.Add(SyncCategoryType.UnsavedChangesWarning, new DirtyFileWarningCategory());
		}

		public static ISyncCategory GetCategory(SyncCategoryType pCategoryType)
		{
			return s_oCategories[pCategoryType];
		}

		public SyncCategory()

			: base()
		{
		}

		#region ISyncCategory Members

		public virtual List<ISyncResolution> GetPossibleResolutions()
		{
			// Returns a new empty list on each call. The check-in, file-modified and open-file
			// categories override this.
			return new List<ISyncResolution>();
		}

		public abstract string Name { get; }
		public abstract string Description { get; }
		public abstract SyncCategoryType CategoryType { get; }
		public abstract SyncOperationPriority Priority { get; }
		#endregion
	}

}
