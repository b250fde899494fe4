using System;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Common.Utilities.IO
{
    /// <summary>
    /// A folder on a local disk; the platform creates the sources for the items inside it.
    /// </summary>
    public abstract class ALocalDirectorySource : ADirectorySource
    {
        protected ALocalDirectorySource(string pDirectoryPath) : base(pDirectoryPath)
        {
        }

        protected abstract ALocalDirectorySource CreateNewLocalDirectorySource(string pPath);

        protected abstract ALocalFileSource CreateNewLocalFileSource(string pPath);
    }
}
