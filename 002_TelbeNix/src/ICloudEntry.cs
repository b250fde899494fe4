/*
 * Common metadata for a file or folder in cloud storage; IsDirectory tells the two apart, and
 * FullPath is read-only.
 */
using System;

namespace TelbeNix
{
    public interface ICloudEntry
    {
        String Name { get; set; }

        String Path { get; set; }

        String FullPath { get; }

        DateTime Modified { get; set; }

        long Size { get; set; }

        String ID { get; set; }

        bool IsDirectory { get; set; }
    }
}
