/*
 * Marks a position in an upload session: the session id plus the offset reached so far.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class UploadCursorInfo
	{
		public UploadCursorInfo ()
		{
		}

		[JsonProperty ("session_id")]
		public string SessionId { get; set; }

		[JsonProperty ("offset")]
		public long Offset { get; set; }
	}
}
