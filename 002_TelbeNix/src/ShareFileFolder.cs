using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TelbeNix
{
    /// <summary>
    /// ShareFile directory.
    /// </summary>
    [DataContract]
    public class ShareFileFolder
    {
        /// <summary>
        /// Gets or sets the name of the folder.
        /// </summary>
        /// <value>The name.</value>
        [DataMember]
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Sent as an empty string when a folder is created.
        /// </summary>
        [DataMember]
        [JsonProperty("Description")]
        public string Description { get; set; }
    }
}
