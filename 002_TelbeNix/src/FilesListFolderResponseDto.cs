/*
 * Holds a folder listing read from JSON, with each item of the "entries" array parsed as an
 * ItemMetadataResponseDto.
 */
using System.Collections.Generic;
using Foundation;
using Newtonsoft.Json;


namespace TelbeNix
{
    [Preserve (AllMembers = true)]
    public class FilesListFolderResponseDto
    {
        public FilesListFolderResponseDto ()
        {
        }

        [JsonProperty ("entries")]
        public List<ItemMetadataResponseDto> Entries { get; set; }
    }
}
