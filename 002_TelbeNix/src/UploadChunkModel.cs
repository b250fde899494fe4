using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	/// <summary>
	/// The version 1 chunked upload reply: the upload to add the next chunk to, and the offset it
	/// must start at.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class UploadChunkModel
	{
		[JsonProperty("upload_id")]
		public string UploadID { get; set; }

		[JsonProperty("offset")]
		public long Offset { get; set; }
	}
}
