using System.Collections.Generic;
using Foundation;
using Newtonsoft.Json;

namespace TelbeNix
{
    /// <summary>
    /// Response for asking for top folders for a ShareFile user
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ShareFileRoot
    {
        /// <summary>
        /// Empty constructor for JSON deserialization, kept from linker removal by Preserve.
        /// </summary>
        public ShareFileRoot()
        {
        }

        /// <summary>
        /// The service returns the top folders under "value".
        /// </summary>
        [JsonProperty("value")]
        public List<ShareFileItem> TopFolders { get; set; }
    }
}
