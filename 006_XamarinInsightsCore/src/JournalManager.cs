/*
 * Picks the oldest journal for one API key from the file names in the platform directory listing,
 * and deletes journal files by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
    internal static class JournalManager
    {
        /// <summary>
        /// Names that fail the journal pattern or carry a different API key are skipped. The rest
        /// are ordered by numeric timestamp, and the first is parsed: with timestamps 200 and 150
        /// for the key, the 150 file is returned. If nothing matches, null is returned.
        /// </summary>
        public static JournalFilenameMangler GetOldestJournalFilename(IEnumerable<string> listing, string apiKey)
        {
            var filenameMatcher = new Regex(JournalFilenameMangler.regexFilename);

            var oldestFilename = listing
                .Where(filename => filenameMatcher.IsMatch(filename))
                .Where(filename => filenameMatcher.Match(filename).Groups["apikey"].Value == apiKey)
                .OrderBy(filename => Convert.ToInt32(filenameMatcher.Match(filename).Groups["timestamp"].Value))
                .FirstOrDefault();

            if (String.IsNullOrEmpty(oldestFilename))
            {
                return null;
            }
            else
            {
                Device.PlatformServices.LogDebug("oldest journal: " + oldestFilename);
                return JournalFilenameMangler.MangleFilename(oldestFilename);
            }
        }

        public static JournalFilenameMangler GetOldestJournalFilenameFromConfigDirectory(string apiKey)
        {
            return GetOldestJournalFilename(Device.PlatformServices.GetDirectoryListing(), apiKey);
        }

        public static void DeleteJournal(string journalFilename)
        {
            Device.PlatformServices.LogDebug("Deleting Journal: " + journalFilename);
            Device.PlatformServices.DeleteFile(journalFilename);
        }
    }
}
