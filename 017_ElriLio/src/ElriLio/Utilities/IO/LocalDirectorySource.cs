/*
 * Resolves a named folder to a path on this machine and exposes it as a directory source built on
 * the shared local-directory base. The named-folder constructor passes null to the base and then
 * sets DirectoryPath in the switch, so the path is known only after the switch runs; a value with
 * no case throws NotImplementedException. File enumeration and the base-class factory hooks all
 * produce this project's local file and directory types. Every instance reports itself as local
 * and not on a mapped drive.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Common.Utilities.IO;
using Mirilix.Core.Utilities.IO;
using SelleTro.IO;

namespace ElriLio.Utilities.IO
{
    public class LocalDirectorySource : ALocalDirectorySource
    {
        public LocalDirectorySource(string pDirectoryPath) : base(pDirectoryPath) { }

        public LocalDirectorySource(BBFolders pBBFolder) : base(null)
        {
            switch (pBBFolder)
            {
                case BBFolders.AppData:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    break;
                case BBFolders.LocalAppData:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    break;
                // The folder is made when it does not exist yet, so the path is never empty.
                case BBFolders.AppDataLocal:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    break;
                // Application Support, where the logger writes its files.
                case BBFolders.ApplicationSupport:
                    // Same special folder as AppData, but with the Create option so it exists on
                    // return.
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
                    break;
                case BBFolders.Library:
                    DirectoryPath = IOUtilities.LibraryPath;
                    break;
                case BBFolders.Cache:
                    DirectoryPath = Path.Combine(IOUtilities.LibraryPath, "Caches");
                    break;
                // The program's own data folder, beside its recovery files.
                case BBFolders.Revu:
                case BBFolders.RootDirectory:
                    // The Create option makes only the LocalApplicationData folder itself;
                    // "Mirilix Software" and "Revu" are joined onto the path and are not created
                    // here.
                    DirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Mirilix Software", "Revu");
                    break;
                case BBFolders.CommonAppData:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    break;
                case BBFolders.Desktop:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    break;
                case BBFolders.Fonts:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
                    break;
                case BBFolders.Documents:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    break;
                case BBFolders.Pictures:
                    DirectoryPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    break;
                // Both names resolve to the Library path, the same as the Library case.
                case BBFolders.ProgramData:
                case BBFolders.LocalLow:
                    DirectoryPath = IOUtilities.LibraryPath;
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public override IEnumerable<AFileSource> EnumerateFileSources()
        {
            // Runs lazily through yield, so the directory is first read when enumeration starts
            // and an error for a missing folder appears then; only files directly in the folder
            // are listed, not those in subfolders.
            foreach (string filePath in Directory.EnumerateFiles(DirectoryPath))
                yield return new LocalFileSource(filePath);
        }

        /// <summary>
        /// Lets the base class create child directory and file sources of this platform's concrete
        /// types from a path.
        /// </summary>
        protected override ALocalDirectorySource CreateNewLocalDirectorySource(string pPath)
        {
            return new LocalDirectorySource(pPath);
        }

        protected override ALocalFileSource CreateNewLocalFileSource(string pPath)
        {
            return new LocalFileSource(pPath);
        }
        
        public override ADirectorySource GetUNCPath()
        {
            return new LocalDirectorySource(string.Empty);
        }

        public override bool IsPathLocal()
        {
            return true;
        }

        public override bool IsOnMappedDrive()
        {
            return false;
        }
    }
}
