using System;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// Creates the platform's file sources.
    /// </summary>
    public interface IFileSourceFactory
    {
        AFileSource Create(string pFilePath, bool pGetFullPath = false);

        AFileSource Create(params string[] pFilePathParts);

        AFileSource CreateTempFile();
    }
}
