using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Foundation;

namespace TelbeNix
{
    /// <summary>
    /// Individual item in ShareFile
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ShareFileItem
    {
        /// <summary>
        /// Empty constructor kept for JSON deserialization; Preserve stops the linker removing
        /// members that are only set by reflection.
        /// </summary>
        public ShareFileItem()
        {
        }

        /// <summary>
        /// Gets the file count.
        /// Can have a -1 value for permission related issues e.g. "Favorite Folder"
        /// </summary>
        /// <value>The file count.</value>
        [JsonProperty("FileCount")]
        public int FileCount { get; set; }

        // ShareFile uses this property for display
        /// <summary>
        /// Gets the folder name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets the children.
        /// If null then object isn't directory 
        /// </summary>
        /// <value>The children.</value>
        [JsonProperty("Children")]
        public List<ShareFileItem> Children { get; set; }

        /// <summary>
        /// Gets the metadata.
        /// </summary>
        /// <value>The metadata.</value>
        [JsonProperty("odata.metadata")]
        public string Class { get; set; }

        /// <summary>
        /// Gets the folder identifier.
        /// ShareFile uses this for item identifier externally.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("Id")]
        public string ID { get; set; }

        /// <summary>
        /// Gets the last modified date when the directory was modified.
        /// </summary>
        /// <value>The last modified.</value>
        [JsonProperty("CreationDate")]
        public DateTime ModificationDate { get; set; }

        /// <summary>
        /// Gets the file size in KB.
        /// </summary>
        /// <value>The file size.</value>
        [JsonProperty("FileSizeInKB")]
        public int FileSize { get; set; }
    }
}
