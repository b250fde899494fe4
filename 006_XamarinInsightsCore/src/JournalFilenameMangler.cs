/*
 * Parses a journal file name into its timestamp, API key and unique key, throwing
 * JournalFilenameIsNotValid when the name does not fit the pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace Xamarin.InsightsCore
{
    internal class JournalFilenameMangler
    {
        /// <summary>
        /// The optional .gz suffix lets compressed and plain journals parse alike; the pattern has
        /// no anchors, so it can match inside a longer name.
        /// </summary>
        internal const string regexFilename = "XamarinInsightsJournalv2-(?<timestamp>\\d+)-(?<apikey>[A-Za-z0-9]+)-(?<uniquekey>[A-Za-z0-9]+).json(?:.gz)?";

        public string ApiKey;
        public string JournalName;
        public int Timestamp;
        public string UniqueKey;
        public static JournalFilenameMangler MangleFilename(string filename)
        {
            var regEx = new Regex(regexFilename);
            if (String.IsNullOrEmpty(filename) || !regEx.IsMatch(filename))
            {
                throw new JournalFilenameIsNotValid(filename);
            }

            var filenameMatch = regEx.Match(filename);
            // A timestamp with too many digits for Int32 makes Convert.ToInt32 throw
            // OverflowException.
            return new JournalFilenameMangler()
            {
                Timestamp = Convert.ToInt32(filenameMatch.Groups["timestamp"].Value),
                ApiKey = filenameMatch.Groups["apikey"].Value,
                UniqueKey = filenameMatch.Groups["uniquekey"].Value,
                JournalName = filename,
            };
        }
    }

}
