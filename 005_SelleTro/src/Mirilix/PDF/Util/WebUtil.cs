using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// URL helpers for query values, paths and mailto links.
    /// </summary>
    public static class WebUtil
    {
        private static bool s_bProxyRequired;

        /// <summary>
        /// True when web requests must go through the system proxy with the user's credentials;
        /// false (connect directly) unless the program sets it.
        /// </summary>
        public static bool ProxyRequired
        {
            get { return s_bProxyRequired; }
            set { s_bProxyRequired = value; }
        }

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

        /// <summary>
        /// Encodes a path as BBUrlEncode does a value, segment by segment, so the '/' between
        /// segments stay.
        /// </summary>
        public static string BBUrlPathEncode(string pValue, bool pUpper = false)
        {
            if (string.IsNullOrEmpty(pValue))
                return string.Empty;

            string[] oSegments = pValue.Split('/');
            for (int i = 0; i < oSegments.Length; i++)
            {
                oSegments[i] = BBUrlEncode(oSegments[i], pUpper);
            }
            return string.Join("/", oSegments);
        }

        /// <summary>
        /// Decodes %xx sequences (UTF-8); a '+' stays a '+', so file names keep it.
        /// </summary>
        public static string BBUrlDecode(string pValue)
        {
            if (pValue == null)
                return null;

            return Uri.UnescapeDataString(pValue);
        }

        /// <summary>
        /// Reads a "mailto:" link: pAddresses gets the part before '?', pFields the decoded query
        /// fields keyed in lower case (subject, body, cc, bcc...). False when pLink is no mailto
        /// link.
        /// </summary>
        public static bool TryParseMailtoLink(string pLink, out string pAddresses, out Dictionary<string, string> pFields)
        {
            pAddresses = null;
            pFields = new Dictionary<string, string>();
            const string MAILTO = "mailto:";
            if (pLink == null || !pLink.StartsWith(MAILTO, StringComparison.OrdinalIgnoreCase))
                return false;

            string sRest = pLink.Substring(MAILTO.Length);
            int iQuery = sRest.IndexOf('?');
            pAddresses = BBUrlDecode(iQuery < 0 ? sRest : sRest.Substring(0, iQuery));
            if (iQuery >= 0)
            {
                foreach (string sField in sRest.Substring(iQuery + 1).Split('&'))
                {
                    int iEquals = sField.IndexOf('=');
                    if (iEquals <= 0)
                        continue;

                    pFields[sField.Substring(0, iEquals).ToLowerInvariant()] = BBUrlDecode(sField.Substring(iEquals + 1));
                }
            }
            return true;
        }
    }
}
