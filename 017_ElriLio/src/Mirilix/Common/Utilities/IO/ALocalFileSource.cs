using System;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Common.Utilities.IO
{
    /// <summary>
    /// A file on a local disk.
    /// </summary>
    public abstract class ALocalFileSource : AFileSource
    {
        protected ALocalFileSource(string pFilePath) : base(pFilePath)
        {
        }

        /// <summary>
        /// The folder that holds the file.
        /// </summary>
        public string GetDirectoryName()
        {
            return System.IO.Path.GetDirectoryName(FilePath);
        }
    }
}
