/*
 * Declares one access-history record, tied to its recent file by iFileID.
 */
namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IRecentFileAccess
	{
		long iAccessID { get; set; }
		long iFileID { get; set; }
		IRecentFile RecentFile { get; }
	}
}
