/*
 * Holds the settings for an upload to a single path, serialized as JSON.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class UploadRequestDto
	{
		public UploadRequestDto ()
		{
		}

		/// <summary>
		/// Defaults to overwriting with no autorename or mute; the parameterless constructor leaves
		/// Mode null.
		/// </summary>
		public UploadRequestDto (string pPath)
		{
			Path = pPath;
			Mode = "overwrite";
			AutoRename = false;
			Mute = false;
		}

		[JsonProperty ("path")]
		public string Path { get; set; }

		[JsonProperty ("mode")]
		public string Mode { get; set; }

		[JsonProperty ("autorename")]
		public bool AutoRename { get; set; }

		[JsonProperty ("mute")]
		public bool Mute { get; set; }

	}
}
