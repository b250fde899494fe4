/*
 * Declares a stored recent file or directory: its location, last access time and access count,
 * local temporary copy, server and local modification times, and revision. Cloud files also carry
 * the cloud service and user name, and each record keeps its access history.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Foundation.Core.FileAccess
{
	public interface IRecentFile
	{
		long iFileID { get; set; }
		string sPath { get; set; }
		string sFileName { get; set; }
		DateTime dLastAccessDate { get; set; }
		int iAccessCount { get; set; }
		string sLocalTmpPath { get; set; }
		DateTime dServerModificationDate { get; set; }
		DateTime dLocalModificationDate { get; set; }
		string sRevision { get; set; }
		string sCloudServiceName { get; set; }
		bool bIsCloudFile { get; set; }
		string sUserName { get; set; }
		bool bIsDirectory { get; set; }
		RecentFileType eRecentFileType { get; set; }
		List<IRecentFileAccess> RecentFileAccess { get; }
	}
}
