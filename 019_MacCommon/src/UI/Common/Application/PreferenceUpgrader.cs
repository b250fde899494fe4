using System;
using System.IO;
using SelleTro.Redline;

namespace Mac.Common.UI.Common.Application
{
    public class PreferenceUpgrader
    {
        const string PrefLocation = "PrefLocation";

        /// <summary>
        /// Copies the old preferences from the previous versions into the new preferences.
        /// </summary>
        public void UpgradePreferences()
        {
            var folderToMigrate = GetFolderToMigrate();

            // Migrates only the first time, when the current preference folder does not exist yet;
            // later runs never overwrite it.
            if (!Directory.Exists(PreferenceCan.PREFERENCE_LOCATION_PATH))
            {
                Directory.CreateDirectory(PreferenceCan.PREFERENCE_LOCATION_PATH);

                if (Directory.Exists(folderToMigrate))
                {
                    CopyDirectory(folderToMigrate, PreferenceCan.PREFERENCE_LOCATION_PATH);
                }
            }
        }

        /// <summary>
        /// Gets the folder to migrate.
        /// </summary>
        /// <returns>The folder to migrate.</returns>
        private string GetFolderToMigrate()
        {
            var currentFolder = new DirectoryInfo(PreferenceCan.PREFERENCE_LOCATION_PATH).Name;
            // Parent of the folder that holds all versioned preference folders; the path is taken
            // to end in a separator, so this goes up one level. It also starts the search.
            var currentFolderPath = Path.GetDirectoryName(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION_PATH));
            var folderToMigrate = currentFolderPath;

            // Go into all existing preference directories and find the greatest version that is less than our current preferences version.
            if (Directory.Exists(currentFolderPath))
            {
                foreach (var dir in Directory.EnumerateDirectories(currentFolderPath))
                {
                    var dirName = new DirectoryInfo(dir).Name;

                    // Keeps the largest numeric folder name that is still below the current one.
                    // For current 21 and folders 19, 20 and 22, it picks 20.
                    if (CompareFolderVersions(currentFolder, dirName) > 0 && CompareFolderVersions(dirName, new DirectoryInfo(folderToMigrate).Name) > 0)
                    {
                        folderToMigrate = dir;
                    }
                }
            }

            return folderToMigrate;
        }

        /// <summary>
        /// Compares the folder versions.
        /// </summary>
        /// <param name="pFolderName1">Folder name1.</param>
        /// <param name="pFolderName2">Folder name2.</param>
        public int CompareFolderVersions(string pFolderName1, string pFolderName2)
        {
            // Numeric names sort by value and rank above non-numeric ones. Two equal numbers
            // return -1, never 0, and two non-numeric names return 0.
            int a;
            int b;
            var isNumericComparison = int.TryParse(pFolderName1, out a);
            var isNumeric = int.TryParse(pFolderName2, out b);
            if (isNumericComparison && isNumeric)
            {
                if (a > b)
                    return 1;

                return -1;
            }

            if (!isNumericComparison && !isNumeric)
                return 0;
            if (!isNumericComparison)
                return -1;
            return 1;
        }


        /// <summary>
        /// Copies the entire contents of a directory to another directory.
        /// </summary>
        /// <param name="pSourcePath">Path to the source directory.</param>
        /// <param name="pDestPath">Path to the destination directory.</param>
        private void CopyDirectory(string pSourcePath, string pDestPath)
        {

            if (!Directory.Exists(pDestPath))
            {
                Directory.CreateDirectory(pDestPath);
            }

            // Copy all the files.
            foreach (string file in Directory.GetFiles(pSourcePath))
            {
                string dest = Path.Combine(pDestPath, Path.GetFileName(file));
                // Throws if the file already exists at the destination.
                File.Copy(file, dest);
            }

            // Copy all the sub directories.
            foreach (string folder in Directory.GetDirectories(pSourcePath))
            {
                // Skips the destination folder when it sits inside the source, so the copy does
                // not recurse into itself.
                if (NormalizePath(pDestPath) != NormalizePath(folder))
                {
                    string dest = Path.Combine(pDestPath, Path.GetFileName(folder));
                    CopyDirectory(folder, dest);
                }
            }
        }

        /// <summary>
        /// Normalizes the path so that it has only one representation.
        /// </summary>
        /// <returns>The normalized path.</returns>
        /// <param name="path">Path to normalize.</param>
        public string NormalizePath(string path)
        {
            // Make an absolute path, but keep it as a valid url
            return Path.GetFullPath(new Uri(path).LocalPath)

            // Use invariantly upper case so paths differing only in case compare equal
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).ToUpperInvariant();
        }
    }
}
