/*
 * Enumerates a folder's entries and carries its Folder, Rev and Hash strings.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelbeNix
{
    public interface ICloudFolderListing : IEnumerable<ICloudEntry>
    {
        string Folder { get; }

        string Rev { get; }

        string Hash { get; }
    }
}
