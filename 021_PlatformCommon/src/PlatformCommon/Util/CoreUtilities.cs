/*
 * Static helpers for well-known folders, file-type checks and ID generation. Paths are built by
 * combining a relative path with the cache, library or cloud-data root. IsValidFile fetches the
 * container's extension set on first use and keeps it. GetUniqueID derives increasing IDs from the
 * clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Mirilix.PDF;
using Mirilix.PDF.Util;

using SelleTro.IO;

namespace PlatformCommon.Util
{
    public static class CoreUtilities
    {
        /// <summary>
        /// Public and mutable. LibraryFolder and every library-based path read it on each call, so
        /// reassigning it moves them all.
        /// </summary>
        public static string LIBRARY_PATH = IOUtilities.LibraryPath;

        /// <summary>
        /// Returns the Cache folder path.
        /// </summary>
        public static string CacheFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.InternetCache); } }

        /// <summary>
        /// Returns the Library root folder path.
        /// </summary>
        public static string LibraryFolder { get { return LIBRARY_PATH; } }

        public static string DocumentsFolder { get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); } }

        private static HashSet<string> s_oValidExtensions;

        public static bool IsValidFile(string pFile)
        {
            // The extension keeps its dot and is lowercased, so "Report.PDF" is looked up as
            // ".pdf".
            string tExt = Path.GetExtension(pFile).ToLower();
            if (s_oValidExtensions == null)
            {
                s_oValidExtensions = Mirilix.Framework.Redline.Core.Container.ValidExtensions();
            }
            string tFileName = Path.GetFileName(pFile);
            // Dot-prefixed names such as ".x.pdf" are rejected whatever their extension.
            if (tFileName.StartsWith("."))
            {
                return false;
            }

            return s_oValidExtensions.Contains(tExt);
        }

        public static bool IsFileOpen(string pFile, bool pEmptyIsFalse = false)
        {
            if (string.IsNullOrEmpty(pFile))
            {
                // A null or empty name counts as open unless pEmptyIsFalse is set.
                return true && !pEmptyIsFalse;
            }
            else
            {
                var tDoc = Mirilix.Framework.Redline.Core.Documents[pFile];
                return tDoc != null;
            }
        }

        /// <summary>
        /// Gets the full file path of a file in the Cache
        /// </summary>
        public static string GetFullPathOfFileInCache(string pRelativePath)
        {
            return Path.Combine(CacheFolder, pRelativePath);
        }

        /// <summary>
        /// Gets the full file path of a file in the Library
        /// </summary>
        public static string GetFullPathOfFileInLibrary(string pRelativePath)
        {
            return Path.Combine(LibraryFolder, pRelativePath);
        }

        public static string GetFullPathofFileInCloudData(string pRelativePath)
        {
            // Cloud data is placed under the library folder, not the cache folder.
            return Path.Combine(LibraryFolder, "CloudData", pRelativePath);
        }

        public static string StripLeadingForwardSlash(string pPath)
        {
            // Every leading separator is removed. The separator is '/' or '\' depending on the
            // platform, so the other character is left in place.
            return pPath.TrimStart(Path.DirectorySeparatorChar);
        }

        public static bool IsPDFFile(string pFile)
        {
            // The comparison ignores case, so ".PDF" also matches.
            return string.Compare(Path.GetExtension(pFile), ".pdf", true) == 0;
        }

        private static long s_iLastID;
        public static long GetUniqueID()
        {
            // If the clock has not moved past the last ID, the last ID is incremented instead. Two
            // calls within tick T therefore return T and T+1.
            long tTicks = System.DateTime.Now.Ticks;
            if (tTicks <= s_iLastID)
            {
                s_iLastID++;
            }
            else
            {
                s_iLastID = tTicks;
            }
            return s_iLastID;
        }

    }
}
