/*
 * Declares a stored pinned folder or category holding its pinned files. It also declares the
 * folder list item, which gathers recent files and pinned files as children, sorts them, and
 * exposes them as SubItems.
 */
using System.Collections.Generic;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IPinnedFolder
	{
		long iPinnedFolderID { get; set; }
		string sPath { get; set; }
		int iType { get; set; }
		bool bCollapsed { get; set; }
		List<IPinnedFile> PinnedFile { get; }
	}

	public interface IRecentItemFolder : IRecentItem, IBaseItem
	{
		void Add(IRecentItemFile pRecentItemFile);

		void Add(IRecentItemPinnedFile pRecentItemPinnedFile);

		void Sort();

		IPinnedFolder PinnedFolder { get; set; }

		bool Open { get; set; }

		string Name { get; }

		bool Collapsed { get; set; }

		string NameWithoutExtension { get; }

		string Path { get; }

		string FullPath { get; }

		IRecentItem[] SubItems { get; }
	}
}
