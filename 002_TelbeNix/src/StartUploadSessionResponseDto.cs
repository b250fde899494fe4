/*
 * Reads the session id returned when an upload session starts, for use in later cursors.
 */
using Newtonsoft.Json;
using Foundation;

namespace TelbeNix
{
    [Preserve (AllMembers = true)]
	public class StartUploadSessionResponseDto
	{
		public StartUploadSessionResponseDto ()
		{
		}

		[JsonProperty ("session_id")]
		public string SessionId { get; set; }
	}
}
