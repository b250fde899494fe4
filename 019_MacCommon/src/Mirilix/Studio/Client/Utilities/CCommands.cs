using System;
using System.Collections.Generic;

using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Client.Utilities
{
    /// <summary>
    /// Command names and parameter keys of the legacy Studio protocol, together with
    /// helpers for reading and writing values in parameter dictionaries.
    /// </summary>
    #pragma warning disable 1591
    public static class CCommands
    {
        #region Commands

        /// <summary>
        /// Command codes are compared as exact strings by both ends, so changing one breaks the
        /// exchange with the server. Several codes are also used as parameter keys ("EC", "CM",
        /// "EM"), which is harmless only because commands and keys sit in different places in a
        /// message.
        /// </summary>
        public const string CMD_EXIT                                        = "Q";
        public const string CMD_HEARTBEAT                                   = "HB";
        public const string CMD_HEARTBEAT_SET                               = "HBS";
        public const string CMD_TIMEOUT_SET                                 = "TOS";
        public const string CMD_UDP_INITIALIZE                              = "UDP";
        public const string CMD_UDP_INITIALIZE_RESPONSE                     = "UDPR";
        public const string CMD_UDP_KEEPALIVE                               = "UKA";
        public const string CMD_TEST                                        = "T";
        public const string CMD_TEST_RESPONSE                               = "TR";
        public const string CMD_CREATE_ACCOUNT                              = "CA";
        public const string CMD_CREATE_ACCOUNT_RESPONSE                     = "CAR";
        public const string CMD_UPDATE_ACCOUNT                              = "UA";
        public const string CMD_UPDATE_ACCOUNT_RESPONSE                     = "UAR";
        public const string CMD_CHANGE_PASSWORD                             = "CP";
        public const string CMD_CHANGE_PASSWORD_RESPONSE                    = "CPR";
        public const string CMD_LOGIN                                       = "L";
        public const string CMD_LOGIN_RESPONSE                              = "LR";
        public const string CMD_LOGIN_FROM_SERVER                           = "LFS";
        public const string CMD_LOGIN_FROM_SERVER_RESPONSE                  = "LFSR";
        public const string CMD_LOGOUT                                      = "LO";
        public const string CMD_LOGOUT_SYNC                                 = "LOSYNC";
        public const string CMD_LOGOUT_SYNC_RESPONSE                        = "LOSYNCR";
        public const string CMD_LOGOUT_FROM_SERVER                          = "LOFS";
        public const string CMD_CREATE_SESSION                              = "CM";
        public const string CMD_CREATE_SESSION_RESPONSE                     = "CMR";
        public const string CMD_JOIN_SESSION                                = "JM";
        public const string CMD_JOIN_SESSION_RESPONSE                       = "JMR";
        public const string CMD_EXIT_SESSION                                = "EM";
        public const string CMD_EXIT_SESSION_SYNC                           = "EMSYNC";
        public const string CMD_EXIT_SESSION_SYNC_RESPONSE                  = "EMSYNCR";
        public const string CMD_GET_SESSION_NAME                            = "GMN";
        public const string CMD_GET_SESSION_NAME_RESPONSE                   = "GMNR";
        public const string CMD_UPDATE_SESSION                              = "UM";
        public const string CMD_UPDATE_SESSION_RESPONSE                     = "UMR";
        public const string CMD_FINISH_SESSION                              = "FM";
        public const string CMD_FINISH_SESSION_RESPONSE                     = "FMR";
        public const string CMD_CHAT                                        = "C";
        public const string CMD_REFRESH_DOCUMENTS                           = "RD";
        public const string CMD_REFRESH_POSITION                            = "RP";
        public const string CMD_SET_FOLLOWEE                                = "SF";
        public const string CMD_SET_FOLLOWEE_RESPONSE                       = "SFR";
        public const string CMD_FOLLOW_ME                                   = "SFM";
        public const string CMD_INVITE                                      = "I";
        public const string CMD_INVITE_RESPONSE                             = "IR";
        public const string CMD_LOST_PASSWORD                               = "LP";
        public const string CMD_LOST_PASSWORD_RESPONSE                      = "LPR";
        public const string CMD_UPDATE_ATTENDEE_ACCESS                      = "UAA";
        public const string CMD_UPDATE_ATTENDEE_ACCESS_RESPONSE             = "UAAR";
        public const string CMD_SET_ATTENDEE_STATUS_MESSAGE                 = "SAS";
        public const string CMD_SET_ATTENDEE_STATUS_MESSAGE_RESPONSE        = "SASR";
        public const string CMD_BROADCAST_MESSAGE                           = "BM";

        /// <summary>
        /// Event codes name messages the server pushes unprompted. "EC" here is the same text as
        /// KEY_ERROR_CODE, so a dictionary must not mix a command name into its keys.
        /// </summary>
        public const string CMD_EVENT_CHAT                                  = "EC";
        public const string CMD_EVENT_ATTENDEE_UPDATE                       = "EAU";
        public const string CMD_EVENT_DOCUMENT_UPDATE                       = "EDU";
        public const string CMD_EVENT_SESSION_UPDATE                        = "EMU";
        public const string CMD_EVENT_ATTENDEE_PENDING                      = "EAP";
        public const string CMD_EVENT_ATTENDEE_ACCESS_CHANGED               = "EAAC";
        public const string CMD_EVENT_ATTENDEE_POSITION_UPDATE              = "EAPU";
        public const string CMD_EVENT_FOLLOWEE_UPDATE                       = "EFU";
        public const string CMD_EVENT_FOLLOW_REQUEST                        = "EFQ";
        public const string CMD_EVENT_ATTENDEE_BOOT                         = "EAB";
        public const string CMD_EVENT_MARKUP_NOTIFY                         = "EMA";
        public const string CMD_EVENT_MARKUP_NOTIFY_BATCH                   = "EMNB";
        public const string CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY            = "EMOUN";
        public const string CMD_EVENT_POPUP_UPDATE_NOTIFY                   = "EPUN";
        public const string CMD_EVENT_SERVER_SHUTDOWN                       = "ESS";
        public const string CMD_EVENT_BROADCAST_MESSAGE                     = "EBM";
        public const string CMD_EVENT_SEQUENCES_NOTIFY                      = "ESN";
        public const string CMD_EVENT_3D_VIEW_NOTIFY                        = "E3DVN";
        public const string CMD_EVENT_VIEW_3D_UPDATE_2D                     = "EV3DU2D";

        /// <summary>
        /// These codes carry notifications sent towards the server. Each pairs with an event code
        /// above; for example "NM" goes up and "EMA" comes back to the other attendees.
        /// </summary>
        public const string CMD_INITIALIZE_SERVER                           = "IS";
        public const string CMD_NOTIFY_MARKUP                               = "NM";
        public const string CMD_NOTIFY_MARKUP_BATCH                         = "NMB";
        public const string CMD_NOTIFY_MARKUP_ORDER_UPDATE                  = "NMOU";
        public const string CMD_NOTIFY_POPUP                                = "NP";
        public const string CMD_NOTIFY_SEQUENCES                            = "NS";
        public const string CMD_NOTIFY_3D_VIEW                              = "N3DV";
        public const string CMD_NOTIFY_VIEW_3D_UPDATE_2D                    = "NV3DU2D";
        #endregion

        #region Parameter Keys

        /// <summary>
        /// Keys must stay unique within one parameter dictionary. The array and dictionary helpers
        /// below derive extra keys by appending "+index", "+indexK" and "+indexV", so a new key
        /// must not collide with such a derived name.
        /// </summary>
        public const string KEY_ERROR                                       = "E";
        public const string KEY_ERROR_CODE                                  = "EC";
        public const string KEY_USER_ID                                     = "UI";
        public const string KEY_USER_TOKEN                                  = "UT";
        public const string KEY_USER_EMAIL                                  = "UE";
        public const string KEY_USER_PASSWORD                               = "UP";
        public const string KEY_USER_PASSWORD_OLD                           = "UPO";
        public const string KEY_USER_DEFAULT_NAME                           = "UserDefaultName";
        public const string KEY_USER_SHOW_EMAIL                             = "USE";
        public const string KEY_USER_IS_HOST                                = "UIH";
        public const string KEY_USER_LANGUAGE                                = "UL";
        public const string KEY_USER_VERSION                                = "UV";
        public const string KEY_USER_AGENT                                  = "UAGENT";
        public const string KEY_SESSION_ID                                  = "MID";
        public const string KEY_SESSION_NAME                                = "MN";
        public const string KEY_SESSION_RESTRICT_ATTENDEES                  = "MRA";
        public const string KEY_SESSION_PERMISSIONS                         = "MP";
        public const string KEY_SESSION_HOST_NAME                           = "MHN";
        public const string KEY_SESSION_EMAIL_NOTIFICATIONS                 = "MEN";
        public const string KEY_SESSION_VERSION                             = "MVER";
        public const string KEY_SESSION_CONTENT_HOST                        = "MLOC";
        public const string KEY_SESSION_EXPIRED                             = "Expired";
        public const string KEY_SESSION_END_DATE                            = "SessionEndDate";
        public const string KEY_ATTENDEE_NAME                               = "AN";
        public const string KEY_ATTENDEE_ACCESS                             = "AA";
        public const string KEY_ATTENDEE_BOOT_TYPE                          = "ABT";
        public const string KEY_EMAIL_LIST                                  = "EML";
        public const string KEY_EMAIL                                       = "EM";
        public const string KEY_MESSAGE                                     = "M";
        public const string KEY_ATTENDEE_STATUS_MESSAGE                     = "AS";
        public const string KEY_CHAT_MESSAGE                                = "CM";
        public const string KEY_CHAT_TYPE                                   = "CT";
        public const string KEY_CHAT_ID                                     = "CID";
        public const string KEY_DOCUMENT_ID                                 = "DID";
        public const string KEY_PAGE_POSITION                               = "PP";
        public const string KEY_3D_POSITION                                 = "DP";
        public const string KEY_PAGE_NUMBER                                 = "PN";
        public const string KEY_CURSOR_POSITION                             = "CURP";
        public const string KEY_ANNOTATION_ID                               = "AID";
        public const string KEY_VIEW_ID                                     = "3DVID";
        public const string KEY_XREF_ID                                     = "XREFID";
        public const string KEY_SHOW_2D_MARKUP_MODE                         = "S2DMM";
        public const string KEY_SIZE                                        = "SIZE";
        public const string KEY_FOLLOWEE_ID                                 = "FID";
        public const string KEY_SERVER_TOKEN                                = "ST";
        public const string KEY_MARKUP_NOTIFY_TYPE                          = "MNT";
        public const string KEY_MARKUP_ID                                   = "MKID";
        public const string KEY_MARKUP_SIZE                                 = "MS";
        public const string KEY_MARKUP_TYPE                                 = "MT";
        public const string KEY_MARKUP_NOTIFY_BATCH_TYPE                    = "MNBT";
        public const string KEY_MARKUP_RES_COUNT                            = "MRC";
        public const string KEY_MARKUP_SORT_KEY                             = "MSK";
        public const string KEY_MARKUP_LIST                                 = "ML";
        public const string KEY_POPUP                                       = "POP";
        public const string KEY_ICON_TYPE                                   = "IT";
        public const string KEY_MARKUP_ORDER_CACHE                          = "MOC";
        public const string KEY_CRC                                         = "CRC";
        public const string KEY_MODIFIED                                    = "MOD";
        /// <summary>
        /// This key is appended to the "+index" suffix to name a dictionary entry's key slot.
        /// Changing it changes the wire layout written by SetDictionary and read by GetDictionary.
        /// </summary>
        public const string KEY_PARAM                                       = "K";
        public const string KEY_TIME_STAMP                                  = "TS";
        public const string KEY_UDP_KEY                                     = "UK";

		#endregion

        #region Param Handling

        /// <summary>
        /// Checks given param dictionary for an error.  Handles null dictionary as an error.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pErrorCode"></param>
        /// <param name="pErrorMessage"></param>
        /// <returns></returns>
        public static bool IsError(Dictionary<string, string> pData, out int pErrorCode, out string pErrorMessage)
        {
            // Outputs are cleared first so callers that ignore the return value still see 0 and
            // null on the no-error path.
            pErrorCode = 0;
            pErrorMessage = null;

            // In the event of a server error a null dictionary can be returned
            // because there was a problem generating a data structure we can really 
            // always represent that as an error.

            if (pData == null)
            {
                // A missing dictionary is reported with a fixed local code so callers can handle
                // it like any server error and need no separate null check.
                pErrorCode = 99997;
                pErrorMessage = Properties.Resources.ErrStrTheRequestedOperationFailed;
                return true;
            }

            string error = null;

            // The presence of the error code, not the message, marks a failure. A reply that has
            // only KEY_ERROR counts as success.
            if (pData.TryGetValue(KEY_ERROR_CODE, out error))
            {
                // Int32.Parse throws on a non-numeric code, so a malformed error reply becomes a
                // FormatException instead of a false result. pErrorMessage stays null if the
                // server sent no message.
                pErrorCode = Int32.Parse(error);
                pData.TryGetValue(KEY_ERROR, out pErrorMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated date parameter.
        /// Dates are store as the data type long - see SetDate for information on how dates 
        /// are stored.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static DateTime GetDate(Dictionary<string, string> pData, string pKey)
        {
            string dateStr;
            long ticks;

            // A missing or unparsable value gives DateTime.MinValue instead of throwing, so
            // callers must test for MinValue to detect "no date". The ticks are always read back
            // as UTC, whatever Kind the writer had.
            if (pData.TryGetValue(pKey, out dateStr) && Int64.TryParse(dateStr, out ticks))
                return new DateTime(ticks, DateTimeKind.Utc);

            return DateTime.MinValue;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, sets the associated date parameter.
        /// Dates are actually stored as longs.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDate"></param>
        public static void SetDate(Dictionary<string, string> pData, string pKey, DateTime pDate)
        {
            // Only Ticks are written and Kind is dropped. A local-time DateTime written here reads
            // back through GetDate as the same clock value labelled UTC, so callers should pass
            // UTC. For example, 621355968000000000 is 1970-01-01 00:00 UTC.
            pData[pKey] = pDate.Ticks.ToString();
        }
        
        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated boolean parameter.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDefaultValue"></param>
        /// <returns></returns>
        public static bool GetBool(Dictionary<string, string> pData, string pKey, bool pDefaultValue)
        {
            string boolStr;
            // A missing key gives the default, but a present value must be "True" or "False" in
            // any case. Anything else, such as "1", makes Boolean.Parse throw.
            if (pData.TryGetValue(pKey, out boolStr))
                return Boolean.Parse(boolStr);

            return pDefaultValue;
        }

        /// <summary>
        /// Attepmts to get the boolean from the param dictionary.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pBool"></param>
        /// <returns>true if the value exists.</returns> 
        public static bool TryGet(Dictionary<string, string> pData, string pKey, out bool pBool)
        {
            // On a missing key the result is false and the out value is false. A present but
            // malformed value throws instead of returning false.
            pBool = false;
            string boolStr;
            if (pData.TryGetValue(pKey, out boolStr))
            {
                pBool = Boolean.Parse(boolStr);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated integer.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDefaultValue"></param>
        /// <returns></returns>
        public static int GetInt(Dictionary<string, string> pData, string pKey, int pDefaultValue)
        {
            string intStr;
            // A missing key gives the default. A present value that is not a valid Int32 throws.
            // Parsing uses the current culture, unlike GetDouble.
            if (pData.TryGetValue(pKey, out intStr))
                return Int32.Parse(intStr);

            return pDefaultValue;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated long.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDefaultValue"></param>
        /// <returns></returns>
        public static long GetLong(Dictionary<string, string> pData, string pKey, long pDefaultValue)
        {
            string longStr;
            // Same contract as GetInt, widened to Int64.
            if (pData.TryGetValue(pKey, out longStr))
                return Int64.Parse(longStr);

            return pDefaultValue;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated integer, or null if it is absent.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static Int32? GetOptionalInt(Dictionary<string, string> pData, string pKey)
        {
            string intStr;
            // Null means the key is absent. A present but invalid value still throws, so null
            // never stands for "unparsable".
            if (pData.TryGetValue(pKey, out intStr))
                return Int32.Parse(intStr);

            return null;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated double.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDefaultValue"></param>
        /// <returns></returns>
        public static double GetDouble(Dictionary<string, string> pData, string pKey, double pDefaultValue)
        {
            string doubleStr;
            if (pData.TryGetValue(pKey, out doubleStr))
                return double.Parse(doubleStr, NumberUtil.NFI);

            return pDefaultValue;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated integer.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pInt"></param>
        /// <returns></returns>
        public static bool TryGet(Dictionary<string, string> pData, string pKey, out int pInt)
        {
            // Same contract as the bool overload: a missing key returns false with 0, and a
            // malformed value throws.
            pInt = 0;
            string intStr;
            if (pData.TryGetValue(pKey, out intStr))
            {
                pInt = Int32.Parse(intStr);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated string.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDefaultValue"></param>
        /// <returns></returns>
        public static string GetString(Dictionary<string, string> pData, string pKey, string pDefaultValue)
        {
            string stringVal;
            return pData.TryGetValue(pKey, out stringVal) ? stringVal : pDefaultValue;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated string.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pString"></param>
        /// <returns></returns>
        public static bool TryGet(Dictionary<string, string> pData, string pKey, out string pString)
        {
            // The value can be null when the key exists with a null value, since the setters below
            // may store null entries.
            return pData.TryGetValue(pKey, out pString);
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated array of strings.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static string[] GetArray(Dictionary<string, string> pData, string pKey)
        {
            // Layout: the base key holds the count and each item sits under "key+index". For
            // example, ["a","b"] under "EML" becomes EML=2, EML+0=a, EML+1=b. A count of zero or a
            // missing key returns null, never an empty array.
            string[] array = null;

            int len = CCommands.GetInt(pData, pKey, 0);
            if (len > 0)
            {
                array = new string[len];
                for (int i = 0; i < len; ++i)
                    array[i] = CCommands.GetString(pData, pKey + "+" + i, null);
            }
            return array;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated array of ints.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static int[] GetArrayInt(Dictionary<string, string> pData, string pKey)
        {
            int[] array = null;

            // Uses the same count-plus-slots layout as GetArray. Missing slots read as -1, so -1
            // cannot be told apart from a real -1. A non-numeric slot throws.
            int len = CCommands.GetInt(pData, pKey, 0);
            if (len > 0)
            {
                array = new int[len];
                for (int i = 0; i < len; ++i)
                    array[i] = CCommands.GetInt(pData, pKey + "+" + i, -1);
            }

            return array;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, set the associated array of strings.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pArray"></param>
        public static void SetArray(Dictionary<string, string> pData, string pKey, string[] pArray)
        {
            // A null array writes nothing, so the reader sees a missing key and returns null. An
            // empty array writes a count of 0, which the reader also turns into null.
            if (pArray == null)
                return;

            // Old "key+index" slots beyond the new length are not removed. This is harmless only
            // because readers stop at the count.
            pData[pKey] = pArray.Length.ToString();
            for (int i = 0; i < pArray.Length; ++i)
                pData[pKey + "+" + i] = pArray[i];
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, set the associated array of ints.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pArray"></param>
        public static void SetArray(Dictionary<string, string> pData, string pKey, int[] pArray)
        {
            if (pArray == null)
                return;

            pData[pKey] = pArray.Length.ToString();
            for (int i = 0; i < pArray.Length; ++i)
                pData[pKey + "+" + i] = pArray[i].ToString();
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated string dictionary.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionary(Dictionary<string, string> pData, string pKey)
        {
            // Layout: the base key holds the count and entry i is split into "key+iK" for its key
            // and "key+iV" for its value. For example, {x:1} under "P" becomes P=1, P+0K=x,
            // P+0V=1. Unlike GetArray, this always returns a dictionary, empty when the count is 0
            // or missing.
            int len = CCommands.GetInt(pData, pKey, 0);
            Dictionary<string, string> dict = new Dictionary<string, string>(len);

            if (len > 0)
            {
                for (int i = 0; i < len; ++i)
                {
                    string keyKey = pKey + "+" + i + KEY_PARAM;
                    string key = CCommands.GetString(pData, keyKey, null);

                    string valueKey = pKey + "+" + i + "V";
                    string value = CCommands.GetString(pData, valueKey, null);

                    // If a key slot is missing, key is null and this indexer throws
                    // ArgumentNullException. Duplicate keys on the wire overwrite silently, and
                    // the last one wins.
                    dict[key] = value;
                }
            }

            return dict;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, get the associated integer/double dictionary.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public static Dictionary<int, double> GetDictionaryIntDouble(Dictionary<string, string> pData, string pKey)
        {
            int len = CCommands.GetInt(pData, pKey, 0);
            Dictionary<int, double> dict = new Dictionary<int, double>(len);

            if (len > 0)
            {
                for (int i = 0; i < len; ++i)
                {
                    string keyKey = pKey + "+" + i + KEY_PARAM;
                    string key = CCommands.GetString(pData, keyKey, null);

                    string valueKey = pKey + "+" + i + "V";
                    string value = CCommands.GetString(pData, valueKey, null);

                    int keyInt;
                    double valueDouble;
                    // Entries whose key or value does not parse are skipped, so the result can
                    // hold fewer than the stated count. NumberStyles.Any also accepts thousands
                    // separators and currency symbols.
                    if (Int32.TryParse(key, out keyInt) && 
                        Double.TryParse(value, System.Globalization.NumberStyles.Any, NumberUtil.NFI, out valueDouble))
                    {
                        dict[keyInt] = valueDouble;
                    }
                       
                }
            }

            return dict;
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, set the associated string dictionary.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDict"></param>
        public static void SetDictionary(Dictionary<string, string> pData, string pKey, Dictionary<string, string> pDict)
        {
            if (pDict == null)
                return;

            // Indices follow the dictionary's enumeration order, which is not guaranteed to match
            // insertion order. The reader relies only on K and V being stored under the same
            // index.
            pData[pKey] = pDict.Count.ToString();
            
            int i = 0;
            // Values may be null and are then stored as null, which the reader passes through
            // unchanged.
            foreach (string key in pDict.Keys)
            {
                string keyKey = pKey + "+" + i + KEY_PARAM;
                pData[keyKey] = key;

                string valueKey = pKey + "+" + i + "V";
                pData[valueKey] = pDict[key];
                ++i;
            }
        }

        /// <summary>
        /// Given a key name and a parameter dictionary, set the associated integer/double dictionary.
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="pKey"></param>
        /// <param name="pDict"></param>
        public static void SetDictionary(Dictionary<string, string> pData, string pKey, Dictionary<int, double> pDict)
        {
            if (pDict == null)
                return;

            // Values are written with NFI so GetDictionaryIntDouble can parse them the same way.
            // The default ToString may not round-trip every double exactly.
            pData[pKey] = pDict.Count.ToString();

            int i = 0;
            foreach (int key in pDict.Keys)
            {
                string keyKey = pKey + "+" + i + KEY_PARAM;
                pData[keyKey] = key.ToString();

                string valueKey = pKey + "+" + i + "V";
                pData[valueKey] = pDict[key].ToString(NumberUtil.NFI);
                ++i;
            }

        }

		#endregion

        #region Enums

        /// <summary>
        /// These numeric values are sent as integers, so existing numbers must not be renumbered.
        /// </summary>
        public enum AttendeeBootTypeEnum
        {
            Finalize = 0,
            DuplicateLogin = 1
        }

        /// <summary>
        /// Values travel as numbers under KEY_CHAT_TYPE, so any reordering changes their meaning on
        /// the wire.
        /// </summary>
        public enum ChatTypeEnum
        {
            Chat        = 0,
            Markup      = 1,
            Document    = 2,
            Attendee    = 3,
            Alert       = 4,
            System      = 5
        }

        /// <summary>
        /// These values mark the start and end of a markup batch under
        /// KEY_MARKUP_NOTIFY_BATCH_TYPE.
        /// </summary>
        public enum MarkupNotifyBatchTypeEnum
        {
            Begin   = 0,
            End     = 1
        }
        #endregion
    }
    #pragma warning restore 1591
}
