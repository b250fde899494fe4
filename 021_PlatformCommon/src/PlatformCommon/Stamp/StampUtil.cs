/*
 * Manages where stamp files live and which files count as stamps. The folder comes from a
 * preference and falls back to a default under the library path that is computed once and cached,
 * with a locale subfolder for locales other than "en". The class lists stamps by extension, picks
 * a default stamp, and imports files into the folder, asking before it overwrites one. Events
 * report folder changes and added stamps.
 */
using Mirilix.Apple.PDF;
using SelleTro.IO;
using PlatformCommon.Localization;
using System;
using System.Collections.Generic;
using System.IO;

namespace PlatformCommon.Stamp
{
    public static class StampUtil
    {
        /// <summary>
        /// Both events receive a path: the new folder for OnStampDirectoryChange, and either a
        /// copied file or the folder for OnStampAdded.
        /// </summary>
        public delegate void StampHandler(string pFileName);
        public static event StampHandler OnStampDirectoryChange;
        public static event StampHandler OnStampAdded;

        /// <summary>
        /// Cached after the first call to GetDefaultStampFolder, so a later locale change does not
        /// move the default folder.
        /// </summary>
        private static string DEFAULT_PATH = null;
        private const string DEFAULT_STAMP = @"Review.brx";
        /// <summary>
        /// Only files with these extensions are listed as stamps.
        /// </summary>
        private static string[] SUPPORTED_EXTENSIONS = new string[] { ".pdf" };

        public static string GetDefaultStampFolder()
        {
            if (DEFAULT_PATH == null)
            {
                string library = IOUtilities.LibraryPath;
                string locale = LocalizationUtilities.ResolveCurrentLocale(null, true);
                // For example, locale "de" gives the Stamps folder plus "de", while "en" uses the
                // Stamps folder itself.
                if (locale != "en")
                {
                    DEFAULT_PATH = Path.Combine(library,
                        "Mirilix Software/Revu/Stamps",
                        locale);
                }
                else
                {
                    DEFAULT_PATH = Path.Combine(library,
                        "Mirilix Software/Revu/Stamps");
                }
            }
            return DEFAULT_PATH;
        }
        /// <summary>
        /// Writes the default folder into the preference, which also raises OnStampDirectoryChange.
        /// </summary>
        public static void ResetDefaultStampFolder()
        {
            StampUtil.SetStampFolder(StampUtil.GetDefaultStampFolder());
        }

        public static string GetStampFolder()
        {
            string loc = ApplePreferences.Keg.StampFolderLocation;
            // A null or empty preference falls back to the default folder.
            if (string.IsNullOrEmpty(loc))
            {
                loc = GetDefaultStampFolder();
            }
            return loc;
        }
        public static void SetStampFolder(string pFolder)
        {
            ApplePreferences.Keg.StampFolderLocation = pFolder;
            if (OnStampDirectoryChange != null)
                OnStampDirectoryChange(pFolder);
        }

        public static String GetDefaultStamp()
        {
            // The default stamp should be in the current stamp folder
            // If not, the first stamp found there is used
            // If there are no stamps, we give up

            string folder = GetStampFolder();
            string path = Path.Combine(folder, DEFAULT_STAMP);
            if (File.Exists(path))
            {
                return path;
            }
            else
            {
                // Review.brx was not in the stamp folder
                // Just give back whatever file is first, if there is a file
                List<string> stamps = GetStampList();
                // The order of the list follows Directory.GetFiles, which does not promise
                // sorting, so "first" is whatever the file system returns.
                if(stamps.Count > 0)
                {
                    // Just return the first
                    return stamps[0];
                }
            }

            // Nope, no stamps at all, report that
            return null;
        }
        public static List<String> GetStampList()
        {
            string folder = GetStampFolder();
            return GetStampList(folder);
        }

        /// <summary>
        /// A missing directory yields an empty list rather than null.
        /// </summary>
        public static List<String> GetStampList(String pPath)
        {
            List<string> stamps = new List<string>();

            if (Directory.Exists(pPath))
            {
                foreach (String search in SUPPORTED_EXTENSIONS)
                {
                    String[] files = Directory.GetFiles(pPath, "*" + search);
                    if (files != null && files.Length > 0)
                    {
                        stamps.AddRange(files);
                    }
                }
            }
            
            // Even if no stamps are found, still give them back a full empty list
            return stamps;
        }

        public static void ImportStamps(List<string> pNewStampFiles)
        {
            // Each given file is copied into the stamp folder, whatever its extension

            string stampFolder = GetStampFolder();
            foreach (string stamp in pNewStampFiles)
            {
                string name = Path.GetFileName(stamp);
                string newPath = Path.Combine(stampFolder, name);

                // When the target exists, the copy runs only from the Yes callback. Each foreach
                // iteration captures its own stamp and newPath, so the lambda copies the right
                // file.
                if (File.Exists(newPath))
                {
                    AApplicationBase.Core.PresentAlertViewYesNo(
                        Mirilix.Apple.Resources.Resources.StrOverwriteStamp,
                        string.Format(Mirilix.Apple.Resources.Resources.StrAreYouSureYouWantToOverwriteStamp, name),
                        () => { AddStamp(stamp, newPath); }
                    );
                }
                else
                {
                    AddStamp(stamp, newPath);
                }
            }
        }

        /// <summary>
        /// Passes the stamp folder, not a single file, to OnStampAdded listeners.
        /// </summary>
        public static void StampAdded()
        {
            if (OnStampAdded != null)
                OnStampAdded(GetStampFolder());
        }

        private static void AddStamp(string pOrigin, string pDestination)
        {
            // Overwrites any existing file; if the copy throws, the exception propagates and
            // OnStampAdded is not raised.
            File.Copy(pOrigin, pDestination, true);
            if (OnStampAdded != null)
                OnStampAdded(pDestination);
        }
    }
}
