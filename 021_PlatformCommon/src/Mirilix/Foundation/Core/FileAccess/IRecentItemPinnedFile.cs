/*
 * Declares a recent item backed by an IPinnedFile record, set through PinnedFile.
 */
namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IRecentItemPinnedFile : IRecentItem, IBaseItem
	{

		IPinnedFile PinnedFile { get; set; }

		bool IsDirectory { get; }

		RecentFileType RecentFileType { get; }

		string Name { get; }

		string Path { get; }

		string LocalPath { get; }
	}
}
