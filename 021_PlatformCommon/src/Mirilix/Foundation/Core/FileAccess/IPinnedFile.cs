/*
 * Declares a stored pinned file, linked to its folder by iPinnedFolderID and PinnedFolder, with
 * path, name, local temporary path and type.
 */
namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IPinnedFile
	{
		long iPinnedFileID { get; set; }
		long iPinnedFolderID { get; set; }
		string sPath { get; set; }
	    string sFileName { get; set; }
		string sLocalTmpPath { get; set; }
		bool bIsDirectory { get; set; }
		RecentFileType eRecentFileType { get; set; }
		IPinnedFolder PinnedFolder { get; }
	}
}
