/*
 * Represents one file path on the local disk, adding platform-specific answers to the shared
 * local-file base.
 */
using System;
using Mirilix.Common.Utilities.IO;
using Mirilix.Core.Utilities.IO;

namespace ElriLio.Utilities.IO
{
    public class LocalFileSource : ALocalFileSource
    {
        public LocalFileSource(string pFilePath) : base(pFilePath) { }

        public override BBFileAccessResult CheckFileAccess()
        {
            throw new NotImplementedException();
        }

        public override AFileSource Clone()
        {
            // Makes a new object holding the same path, so the copy and the original share no
            // instance.
            return new LocalFileSource(FilePath);
        }

        public override ADirectorySource GetDirectorySource()
        {
            // The parent folder comes back as a LocalDirectorySource, linking the file to this
            // platform's directory type.
            return new LocalDirectorySource(this.GetDirectoryName());
        }

        public override AFileSource GetUNCPath()
        {
            return new LocalFileSource(string.Empty);
        }

        public override bool IsPathLocal()
        {
            return true;
        }

        public override bool IsOnMappedDrive()
        {
            return false;
        }

        public override bool IsInInternetCache()
        {
            return false;
        }
    }
}
