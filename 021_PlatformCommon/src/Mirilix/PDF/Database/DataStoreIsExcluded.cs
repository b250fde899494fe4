/*
 * Reports whether a cloud document is excluded from sync, returning a SyncExclusionType coded as
 * an integer in a DataStoreResult. Execute runs under QueryFacilitator.SyncRoot. A stored file
 * record yields Explicit or None directly. Otherwise FindParentMetadata climbs the local path
 * looking for an excluded ".bsmx" file, which gives Implicit.
 */
using System;
using System.IO;
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync;
using SelleTro.Framework;
using PlatformCommon;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Database
{
	public class DataStoreIsExcluded : IDataStoreOperation<DataStoreResult>
	{
		public DataStoreIsExcluded(ACloudStorageDocument pDocument)
		{
			_document = new WeakReference<ACloudStorageDocument>(pDocument);
		}

		public ACloudStorageDocument Document
		{
			get { return _document.GetTarget(); }
		}

		public DataStoreResult Execute()
		{
			lock (QueryFacilitator.SyncRoot)
			{
				var conn = Redline.Core.SyncManager.DataStore.FindParent(Document);
				if (conn != null)
				{
					var file = Redline.Core.SyncManager.DataStore.FindFile(Document);
					if (file != null)
					{
						var result = file.IsExcluded ? SyncExclusionType.Explicit : SyncExclusionType.None;
						return new DataStoreResult { IntegerResult = (int)result };
					}
					string metaFile;
					// The leading slash is stripped so that Path.Combine keeps SyncFileLocation as
					// the root rather than treating the path as rooted.
					if (!Document.IsDirectory)
					{
						metaFile = Path.Combine(Document.Account.SyncFileLocation, PlatformCommonUtilities.StripLeadingForwardSlash(Document.Path));
					}
					else
					{
						metaFile = Path.Combine(Document.Account.SyncFileLocation, PlatformCommonUtilities.StripLeadingForwardSlash(Document.ServerPath));
					}
					var exMeta = FindParentMetadata(metaFile);
					if (exMeta != null)
					{
						return new DataStoreResult { IntegerResult = (int)SyncExclusionType.Implicit };
					}
				}
				return new DataStoreResult { IntegerResult = (int)SyncExclusionType.None };
			}
		}

		private ISyncFile FindParentMetadata(string pFolder)
		{
			// Recursion stops at the sync root (compared case-insensitively) or when
			// GetDirectoryName runs out of parents.
			if (string.IsNullOrEmpty(pFolder) || string.Compare(pFolder, Document.Account.SyncFileLocation, true) == 0)
			{
				return null;
			}
			var metaFile = pFolder + ".bsmx";
			// The nearest existing .bsmx ends the search: if it is not excluded, higher folders
			// are never checked.
			if (File.Exists(metaFile))
			{
				var f = QueryFacilitator.DeserializeType<SyncFile>(metaFile);
				if (f.IsExcluded)
					return f;
			}
			else
			{
				var parent = Path.GetDirectoryName(pFolder);
				return FindParentMetadata(parent);
			}
			return null;
		}

		private WeakReference<ACloudStorageDocument> _document;
	}
}
