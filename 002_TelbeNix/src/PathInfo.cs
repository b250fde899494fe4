/*
 * Serializes a single path as a JSON object with a "path" key.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class PathInfo
	{
		public PathInfo ()
		{
		}

		[JsonProperty ("path")]
		public string Path { get; set; }
	}
}
