/*
 * Describes one listed item as parsed from JSON: its kind, name, id, timestamps, size, display
 * path and revision.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class ItemMetadataResponseDto
	{
		public ItemMetadataResponseDto ()
		{
		}

		/// <summary>
		/// No C# identifier can spell the ".tag" key, so the explicit JsonProperty name maps it to
		/// Tag.
		/// </summary>
		[JsonProperty (".tag")]
		public string Tag { get; set; }

		[JsonProperty ("name")]
		public string Name { get; set; }

		[JsonProperty ("id")]
		public string Id { get; set; }

		[JsonProperty ("client_modified")]
		public string ClientModified { get; set; }

		[JsonProperty ("server_modified")]
		public string ServerModified { get; set; }

		/// <summary>
		/// Size is a long, so it stays 0 when the key is absent.
		/// </summary>
		[JsonProperty ("size")]
		public long Size { get; set; }

		[JsonProperty ("path_display")]
		public string PathDisplay { get; set; }


		[JsonProperty ("rev")]
		public string Revision { get; set; }
	}
}
