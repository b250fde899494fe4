/*
 * Pairs a sync record with its cloud document. Create fills both properties in one step without
 * checks, so either may be null.
 */
using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF.Sync.Operation;

namespace Mirilix.PDF.Sync
{
	public class SyncModel : ISyncModel
	{
		public SyncModel()
		{
		}


		public ACloudStorageDocument CloudDocument { get; set; }
		public ISyncFile SyncFile { get; set; }

		public static ISyncModel Create(ISyncFile pFile, ACloudStorageDocument pDocument)
		{
			return new SyncModel { SyncFile = pFile, CloudDocument = pDocument };
		}

	}
}
