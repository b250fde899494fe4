using System;
using System.IO;
using Foundation;

namespace SelleTro.Redline
{
    public static class FileSystemUtilities
    {
        /// <summary>
        /// Free bytes on the volume that holds the Personal folder. The unsigned value is cast to
        /// long.
        /// </summary>
        public static long GetAvailableSpace()
        {
            string sSpecialPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            NSFileSystemAttributes results = NSFileManager.DefaultManager.GetFileSystemAttributes(sSpecialPath);
            ulong free = results.FreeSize;
            return (long) free;
        }

        /// <summary>
        /// Null or empty input comes back unchanged. Trimming strips separators from both ends, and
        /// a single leading one is then put back. Example: "a/b/" gives "/a/b".
        /// </summary>
        public static string NormalizePath(string pPath, bool pTrimEnd = true)
        {
            string sNormalizedPath = pPath;

            if (pTrimEnd && !string.IsNullOrEmpty(pPath))
            {
                sNormalizedPath = sNormalizedPath.Trim(System.IO.Path.DirectorySeparatorChar);
            }

            if (!string.IsNullOrEmpty(pPath) && !sNormalizedPath.StartsWith(System.IO.Path.DirectorySeparatorChar + ""))
            {
                sNormalizedPath = System.IO.Path.DirectorySeparatorChar + sNormalizedPath;
            }

            return sNormalizedPath;
        }

        /// <summary>
        /// Search for a pattern inside the input path. If all or some of the path is found then we 
        /// return just the remainder.
        /// </summary>
        /// <param name="pOverlay">The path we are searching for.</param>
        /// <param name="pInput">The string we are searching.</param>
        /// <returns>
        /// <b>Outcomes</b>\n
        /// <b>1.</b> If no complete or partial path exists, we return string empty.\n
        /// <b>2.</b> If we match a complete path, we return whatever remains.\n
        /// </returns>
        public static string StripOverlappingPath(string pOverlay, string pInput)
        {
            // Example: overlay "/docs" with input "/x/docs/a.pdf" gives "a.pdf". A match that ends
            // the input, or is followed by only one character, gives empty.
            int Index = pInput.IndexOf(pOverlay);

            if (Index != -1 && Index + pOverlay.Length + 1 < pInput.Length)
            {
                // We add one to Index to skip the trailing / at the end
                return pInput.Substring(Index + pOverlay.Length + 1);
            }

            return String.Empty;
        }

        /// <summary>
        /// If "a.pdf" exists, this tries "a 1.pdf", then "a 2.pdf", and so on. The check and any
        /// later create are separate steps, so another writer can take the name in between.
        /// </summary>
        public static string GetUniqueIncrementalFileName(string pFilePath)
        {
            int nIndex = 1;
            String sNameWithoutExt = Path.GetFileNameWithoutExtension(pFilePath);
            String sExtension = Path.GetExtension(pFilePath);
            String sDirectory = Path.GetDirectoryName(pFilePath);
            string sNew = pFilePath;

            while (File.Exists(sNew))
            {
                String sTest = String.Format("{0} {1}", sNameWithoutExt, nIndex++);
                sNew = Path.Combine(sDirectory, sTest + sExtension);
            }

            return sNew;
   
        }

    }
}
