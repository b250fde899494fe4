/*
 * Declares an entry in the recents lists. Its name, paths, type and dates are read-only, while
 * selection, editing and collapse state are settable.
 */
using System;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IRecentItem : IBaseItem
	{
		string FullPath { get; }
		
		string Name { get; }
		
		string LocalPath { get; }

		string Revision { get; }

		bool IsDirectory { get; }

		bool IsSelected { get; set; }

		bool IsEditing { get; set; }

		bool Collapsed { get; set; }

		string NameWithoutExtension { get; }

		RecentFileType RecentFileType { get; }

		DateTime LastAccessDate { get; }

		DateTime LocalModificationDate { get; }

		DateTime ServerModificationDate { get; }
	}
}
