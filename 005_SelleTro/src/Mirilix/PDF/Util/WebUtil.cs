using System;
using System.Text.RegularExpressions;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// URL helpers for query values.
    /// </summary>
    public static class WebUtil
    {
        /// <summary>
        /// Percent-encodes every character that is not unreserved in a URL; pUpper keeps the hex
        /// digits of the escapes upper case, otherwise they are written lower case.
        /// </summary>
        public static string BBUrlEncode(string pValue, bool pUpper = false)
        {
            if (string.IsNullOrEmpty(pValue))
                return string.Empty;

            string sEncoded = Uri.EscapeDataString(pValue);
            return pUpper ? sEncoded : Regex.Replace(sEncoded, "%[0-9A-F]{2}", m => m.Value.ToLowerInvariant());
        }
    }
}
