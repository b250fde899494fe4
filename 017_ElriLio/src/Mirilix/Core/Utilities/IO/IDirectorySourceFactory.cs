/*
 * Declares how platform directory sources are made: from a path, from a BBFolders value, or for
 * the current or temporary directory.
 */
using System;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// Creates the platform's directory sources.
    /// </summary>
    public interface IDirectorySourceFactory
    {
        ADirectorySource Create(string pDirectoryPath);

        ADirectorySource Create(BBFolders pBBFolder);

        ADirectorySource CreateCurrentDirectory();

        ADirectorySource CreateTempPath();
    }
}
