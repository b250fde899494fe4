/*
 * Declares a modified sync file record: id, path, name and account hash.
 */
namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IModifiedSyncFile
	{
		long iSyncFileID { get; set; }
		string sPath { get; set; }
		string sName { get; set; }
		string sAccountHash { get; set; }
	}
}
