using System;
using System.Globalization;

namespace Mirilix.Studio.Client.Utilities
{
    /// <summary>
    /// Error codes of the legacy Studio protocol. No table of the server's texts ships with the
    /// client, so a code reads as the code itself.
    /// </summary>
    #pragma warning disable 1591
    public static class CErrorCodes
    {
        /// <summary>
        /// The readable text for a server error code.
        /// </summary>
        public static string Lookup(int pErrorCode)
        {
            return string.Format(CultureInfo.InvariantCulture, "Studio error {0}", pErrorCode);
        }
    }
}
