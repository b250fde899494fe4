using System;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// A file the program reads or writes, wherever it lives; FilePath names it.
    /// </summary>
    public abstract class AFileSource
    {
        protected AFileSource(string pFilePath)
        {
            FilePath = pFilePath;
        }

        public string FilePath { get; protected set; }

        public abstract BBFileAccessResult CheckFileAccess();

        public abstract AFileSource Clone();

        public abstract ADirectorySource GetDirectorySource();

        public abstract AFileSource GetUNCPath();

        public abstract bool IsPathLocal();

        public abstract bool IsOnMappedDrive();

        public abstract bool IsInInternetCache();

        /// <summary>
        /// Opens the file at FilePath as a stream, the way System.IO does.
        /// </summary>
        public virtual System.IO.Stream OpenFile(BBFileMode pMode, BBFileAccess pAccess, BBFileShare pShare)
        {
            return new System.IO.FileStream(FilePath, (System.IO.FileMode)pMode, (System.IO.FileAccess)pAccess, (System.IO.FileShare)pShare);
        }
    }
}
