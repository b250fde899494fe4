/*
 * Builds LocalFileSource objects from one path, from path parts joined with Path.Combine, or from
 * a new temporary file.
 */
using System.IO;
using Mirilix.Core.Utilities.IO;

namespace ElriLio.Utilities.IO
{
    public class FileSourceFactory : IFileSourceFactory
    {
        public FileSourceFactory()
        {
        }

        public AFileSource Create(string pFilePath, bool pGetFullPath = false)
        {
            if (pGetFullPath)
                pFilePath = Path.GetFullPath(pFilePath);

            return new LocalFileSource(pFilePath);
        }

        public AFileSource Create(params string[] pFilePathParts)
        {
            return new LocalFileSource(Path.Combine(pFilePathParts));
        }

        public AFileSource CreateTempFile()
        {
            // Path.GetTempFileName creates an empty file on disk, so the returned source points at
            // a file that already exists.
            return new LocalFileSource(Path.GetTempFileName());
        }
    }
}
