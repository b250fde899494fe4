/*
 * Builds the JSON body for appending to an upload session: a cursor naming the session and offset,
 * plus a flag that closes the session.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class AppendUploadRequestDto
	{
		public AppendUploadRequestDto ()
		{
		}

		public AppendUploadRequestDto (string pSessionId, long pOffset, bool pClose)
		{
			Cursor = new UploadCursorInfo () {
				SessionId = pSessionId,
				Offset = pOffset
			};
			Close = pClose;
		}

		[JsonProperty ("cursor")]
		public UploadCursorInfo Cursor { get; set; }

		[JsonProperty ("close")]
		public bool Close { get; set; }
	}
}
