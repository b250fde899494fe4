/*
 * Carries the commit settings for an upload: destination path, write mode, and the autorename and
 * mute flags as JSON booleans.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class UploadCommitInfo
	{
		public UploadCommitInfo ()
		{
		}

		[JsonProperty ("path")]
		public string Path { get; set; }

		[JsonProperty ("mode")]
		public string Mode { get; set; }

		[JsonProperty ("autorename")]
		public bool Autorename { get; set; }

		[JsonProperty ("mute")]
		public bool Mute { get; set; }
	}
}
