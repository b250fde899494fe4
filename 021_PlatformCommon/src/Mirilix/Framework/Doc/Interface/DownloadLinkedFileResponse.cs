namespace Mirilix.Framework.Doc.Interface
{
	/// <summary>
	/// Holds the cloud document that a linked-file download resolved to.
	/// </summary>
	public class DownloadLinkedFileResponse : CloudOperationReponse
	{
		public ACloudStorageDocument CloudDocument 
		{
			get;
			set;
		}
	}
}
