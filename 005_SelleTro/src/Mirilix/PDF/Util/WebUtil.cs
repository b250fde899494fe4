using System;
using System.Collections.Generic;
using System.Text;

namespace Mirilix.PDF.Util
{
    /// <summary>
    /// URL encoding and decoding as the program uses it in queries, paths and mailto links.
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
        /// Encodes a query value: letters, digits and - _ . ! * ( ) stay, a space becomes '+', every
        /// other UTF-8 byte becomes %xx, with upper case hex digits when pUpper is set.
        /// </summary>
        public static string BBUrlEncode(string pValue, bool pUpper = false)
        {
            return Encode(pValue, pUpper, "+");
        }

        /// <summary>
        /// Encodes a path or mailto part as BBUrlEncode does, except that a space becomes %20.
        /// </summary>
        public static string BBUrlPathEncode(string pValue, bool pUpper = false)
        {
            return Encode(pValue, pUpper, "%20");
        }

        /// <summary>
        /// Decodes %xx sequences (UTF-8); a '+' stays a '+', so file names keep it.
        /// </summary>
        public static string BBUrlDecode(string pValue)
        {
            if (pValue == null)
            {
                return null;
            }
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
            {
                return false;
            }

            string sRest = pLink.Substring(MAILTO.Length);
            int iQuery = sRest.IndexOf('?');
            pAddresses = BBUrlDecode(iQuery < 0 ? sRest : sRest.Substring(0, iQuery));
            if (iQuery >= 0)
            {
                foreach (string sField in sRest.Substring(iQuery + 1).Split('&'))
                {
                    int iEquals = sField.IndexOf('=');
                    if (iEquals <= 0)
                    {
                        continue;
                    }
                    string sKey = sField.Substring(0, iEquals).ToLowerInvariant();
                    pFields[sKey] = BBUrlDecode(sField.Substring(iEquals + 1));
                }
            }
            return true;
        }

        private static string Encode(string pValue, bool pUpper, string pSpace)
        {
            if (pValue == null)
            {
                return null;
            }

            StringBuilder oBuilder = new StringBuilder();
            foreach (byte bValue in Encoding.UTF8.GetBytes(pValue))
            {
                char cValue = (char)bValue;
                if ((cValue >= 'a' && cValue <= 'z') || (cValue >= 'A' && cValue <= 'Z') || (cValue >= '0' && cValue <= '9')
                    || cValue == '-' || cValue == '_' || cValue == '.' || cValue == '!' || cValue == '*' || cValue == '(' || cValue == ')')
                {
                    oBuilder.Append(cValue);
                }
                else if (cValue == ' ')
                {
                    oBuilder.Append(pSpace);
                }
                else
                {
                    oBuilder.Append('%').Append(bValue.ToString(pUpper ? "X2" : "x2"));
                }
            }
            return oBuilder.ToString();
        }
    }
}
