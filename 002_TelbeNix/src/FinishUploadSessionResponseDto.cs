/*
 * Receives the metadata of a file when an upload session completes, mapping the snake_case JSON
 * keys onto properties.
 */
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
	[Preserve (AllMembers = true)]
	public class FinishUploadSessionResponseDto
	{
		public FinishUploadSessionResponseDto ()
		{
		}

        [JsonProperty ("name")]
        public string Name { get; set; }

        [JsonProperty ("id")]
        public string Id { get; set; }

        /// <summary>
        /// Both timestamps are kept as the raw JSON strings; nothing here parses them.
        /// </summary>
        [JsonProperty ("client_modified")]
        public string ClientModified { get; set; }

        [JsonProperty ("server_modified")]
        public string ServerModified { get; set; }

        [JsonProperty ("rev")]
        public string Revision { get; set; }

        [JsonProperty ("size")]
        public long Size { get; set; }

        [JsonProperty ("path_display")]
        public string PathDisplay { get; set; }

        /// <summary>
        /// Unlike the other properties, this one is renamed: the content_hash key lands in Hash.
        /// </summary>
        [JsonProperty ("content_hash")]
        public string Hash { get; set; }
	}
}
