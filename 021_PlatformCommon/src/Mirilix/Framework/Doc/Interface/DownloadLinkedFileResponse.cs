/*
 * Result type that carries one cloud storage document back to the caller.
 */
namespace Mirilix.Framework.Doc.Interface
{
	public class DownloadLinkedFileResponse : CloudOperationResponse
	{
		public ACloudStorageDocument CloudDocument 
		{
			get;
			set;
		}
	}
}
