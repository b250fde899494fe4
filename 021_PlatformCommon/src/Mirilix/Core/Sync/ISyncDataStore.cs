/*
 * Declares the store for sync state. It holds sync connections arranged as parents and children,
 * the sync files tracked for them, and per-document exclusions, each looked up by cloud account,
 * by cloud document, or across all entries.
 */
using System.Collections.Generic;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;

namespace Mirilix.Core.Sync
{
	public interface ISyncDataStore
	{
		List<ISyncConnection> GetSyncConnections ();
		
		/// <summary>
		/// Narrows the connection list to one cloud account; GetSyncFiles has the same pair of
		/// overloads.
		/// </summary>
		List<ISyncConnection> GetSyncConnections (ACloudStorageAccount pAccount);
		
		List<ISyncFile> GetSyncFiles ();
		
		List<ISyncFile> GetSyncFiles (ACloudStorageAccount pAccount);
		
		void AddSyncEntity (ISyncConnection pSyncEntity);
		
		void RemoveSyncEntity (ISyncConnection pSyncEntity);
		
		ISyncConnection FindSyncEntity (ACloudStorageDocument pDocument);
		
		ISyncConnection FindParent (ISyncConnection pChild);
		
		ISyncConnection FindParent (ACloudStorageDocument pDocument);
		
		System.Collections.Generic.IList<ISyncConnection> FindChildren (ISyncConnection pParent);
		
		ISyncFile FindFile (ACloudStorageDocument pDocument);
		
		/// <summary>
		/// Finds a tracked file by path, name and account hash instead of by document object.
		/// </summary>
		ISyncFile FindFile (string pPath, string pName, string pAccountHash);
		
		void Insert<T> (T pFile) where T : class;
		
		void Update<T> (T pFile) where T : class;
		
		void Delete<T> (T pFile) where T : class;
		
		int GetConnectionCount (ACloudStorageAccount pAccount);
		
		ISyncFile CreateSyncFile (ACloudStorageDocument pDocument, ISyncConnection pSyncConnection);

		ISyncFile CreateSyncFile(ISyncConnection pSyncConnection);
		
		void AddExclusion (ACloudStorageDocument pDocument);
		
		void RemoveExclusion (ACloudStorageDocument pDocument);
		
		/// <summary>
		/// Answers with a SyncExclusionType value rather than a plain flag.
		/// </summary>
		SyncExclusionType IsExcluded (ACloudStorageDocument pDocument);
		
		ISyncConnection CreateSyncConnection (ACloudStorageDocument pDocument);
			
		int SyncCount { get; }
		
		List<ISyncConnection> CachedSyncConnections { get; }
	}
}
