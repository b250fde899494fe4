/*
 * Declares a check of whether a given sync connection is skipped.
 */
using Mirilix.PDF.Sync;

namespace Mirilix.Foundation.Core
{
	public interface ISyncManagerModel
	{
		bool IsSkipped(ISyncConnection pConnection);
	}
}
