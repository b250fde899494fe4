/*
 * Holds the fixed choices offered for header and footer page-number styles and date patterns,
 * exposed as static read-only properties.
 */
using System.Collections.Generic;

namespace PlatformCommon
{
    public static class HeadersAndFootersUtil
    {
        private static readonly List<string> _pageNumberFormats = new List<string>()
        {
            "1",
            "1 of n",
            "1/n",
            "Page 1",
            "Page 1 of n"
        };
        /// <summary>
        /// Returns the same list instance on every call, so entries a caller adds or removes are
        /// seen by every later caller.
        /// </summary>
        public static List<string> PageNumberFormats
        {
            get { return _pageNumberFormats; }
        }

        /// <summary>
        /// Patterns use .NET custom date and time format specifiers, such as "MM/dd/yy" for
        /// two-digit month, day and year.
        /// </summary>
        private static readonly List<string> _dateFormats = new List<string>()
        {
            "M/d",
            "M/d/yy",
            "MM/dd/yy",
            "MM/dd/yyyy",
            "d/M/yy",
            "d/M/yyyy",
            "dd/MM/yy",
            "dd/MM/yyyy",
            "MM/yy",
            "MM/yyyy",
            "ddd MMM d, yyyy",
            "dddd MMMM d, yyyy",
            "MM/dd/yyyy h:mm tt",
            "dd/MM/yyyy HH:mm",
            "yyyy/MMM/dd",
            "dd, yyyy/MMM/dd HH:mm"
        };
        public static List<string> DateFormats
        {
            get { return _dateFormats; }
        }
    }
}
