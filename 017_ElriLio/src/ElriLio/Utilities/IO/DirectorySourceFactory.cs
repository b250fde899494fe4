/*
 * Builds LocalDirectorySource objects for a path, a named folder, the process's current directory
 * or the system temp folder, creating a new instance on each call.
 */
using System.IO;
using Mirilix.Core.Utilities.IO;

namespace ElriLio.Utilities.IO
{
    public class DirectorySourceFactory : IDirectorySourceFactory
    {
        public ADirectorySource Create(string pDirectoryPath)
        {
            return new LocalDirectorySource(pDirectoryPath);
        }

        public ADirectorySource Create(BBFolders pBBFolder)
        {
            return new LocalDirectorySource(pBBFolder);
        }

        public ADirectorySource CreateCurrentDirectory()
        {
            // The current directory is read at call time, so changing it affects later calls.
            return new LocalDirectorySource(Directory.GetCurrentDirectory());
        }

        public ADirectorySource CreateTempPath()
        {
            return new LocalDirectorySource(Path.GetTempPath());
        }
    }
}
