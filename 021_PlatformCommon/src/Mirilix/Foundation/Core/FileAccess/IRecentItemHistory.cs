/*
 * Declares history periods and history entries. A period tests whether a date falls in it, accepts
 * entries through TryAdd, and sorts and resets them; an entry pairs a recent file with one access
 * record.
 */
using System;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IRecentItemHistoryPeriod : IRecentItem, IBaseItem
	{
		bool TryAdd ( IRecentItemHistory pRecentItemHistory );

		void Sort ();

		bool IsDate ( DateTime pDate );

		void Reset ();

		string Name { get; }

		string Path { get; }

		IRecentItem[] SubItems { get; }
	}

	public interface IRecentItemHistory : IRecentItemFile, IRecentItem, IBaseItem
	{
		IRecentFileAccess RecentFileAccess { set; }

		IRecentFile RecentFile { get; set; }

		string Name { get; }

		string Path { get; }

		DateTime LastAccessDate { get; }

		int AccessCount { get; }
	}
}
