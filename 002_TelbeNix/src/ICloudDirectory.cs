/*
 * A directory is itself an entry that enumerates its children, which Entries also exposes as a
 * list.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelbeNix
{
    public interface ICloudDirectory : ICloudEntry, IEnumerable<ICloudEntry>
    {
        List<ICloudEntry> Entries
        {
            get;
        }
    }
}
