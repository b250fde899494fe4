/*
 * Declares a recent item backed by an IRecentFile record. Its members repeat and hide those of
 * IRecentItem, and it adds Path and AccessCount.
 */
using System;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IRecentItemFile : IRecentItem, IBaseItem
	{
		IRecentFile RecentFile { get; set; }

		string Name { get; }

		string Path { get; }

		string LocalPath { get; }

		bool IsDirectory { get; }

		RecentFileType RecentFileType { get; }

		DateTime LastAccessDate { get; }

		int AccessCount { get; }

		DateTime ServerModificationDate { get; }

		DateTime LocalModificationDate { get; }

		string Revision { get; }
	}
}
