using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// A folder the program reads or writes, wherever it lives; DirectoryPath names it.
    /// </summary>
    public abstract class ADirectorySource
    {
        protected ADirectorySource(string pDirectoryPath)
        {
            DirectoryPath = pDirectoryPath;
        }

        public string DirectoryPath { get; protected set; }

        public abstract IEnumerable<AFileSource> EnumerateFileSources();

        public abstract ADirectorySource GetUNCPath();

        public abstract bool IsPathLocal();

        public abstract bool IsOnMappedDrive();
    }
}
