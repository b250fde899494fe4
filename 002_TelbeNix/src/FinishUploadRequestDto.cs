/*
 * Builds the JSON body that completes an upload session by pairing a cursor (session id and
 * offset) with commit settings for the destination path.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class FinishUploadRequestDto
	{
		public FinishUploadRequestDto ()
		{
		}

		public FinishUploadRequestDto (string pSessionId, long pOffset, string pPath)
		{
			Cursor = new UploadCursorInfo () {
				SessionId = pSessionId,
				Offset = pOffset
			};
			// The commit always overwrites an existing file at the path, with no renaming and no
			// mute.
			Commit = new UploadCommitInfo () {
				Path = pPath,
				Mode = "overwrite",
				Autorename = false,
				Mute = false
			};
		}

		[JsonProperty ("cursor")]
		public UploadCursorInfo Cursor { get; set; }

		[JsonProperty ("commit")]
		public UploadCommitInfo Commit { get; set; }
	}
}
