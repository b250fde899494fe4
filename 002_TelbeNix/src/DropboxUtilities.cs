/*
 * Builds compact JSON argument strings for Dropbox requests, converts paths into the server's form
 * and back into a parent directory, parses server timestamps and turns an error body into a user
 * message. Of the argument builders, only the plain path argument goes through
 * CleanPathForDropboxServer before serialization; the upload, append and finish builders pass
 * their paths and offsets as given. All serialization shares one settings object.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace TelbeNix
{
    public static class DropboxUtilities
    {
        private static readonly JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.None
        };

        public static string GetPathValueForHttpRequest(string pPath)
        {
            // Normalizes the path first: with "/" as the separator, "docs" is sent as "/docs", "/"
            // becomes an empty path and "" stays unchanged.
            pPath = CleanPathForDropboxServer(pPath);
            var request = new PathInfo { Path = pPath };
            return JsonConvert.SerializeObject(request, _jsonSettings);
        }

        public static string GetUploadArgs(string pPath)
        {
            var request = new UploadRequestDto(pPath);
            return JsonConvert.SerializeObject(request, _jsonSettings);
        }

        public static string GetAppendUploadArgs(string pSessionId, long pOffset)
        {
            var request = new AppendUploadRequestDto(pSessionId, pOffset, false);
            return JsonConvert.SerializeObject(request, _jsonSettings);
        }

        public static string GetFinishUploadArgs(string pSessionId, string pPath, long pOffset)
        {
            var request = new FinishUploadRequestDto(pSessionId, pOffset, pPath);
            return JsonConvert.SerializeObject(request, _jsonSettings);
        }

        public static DateTime GetDropboxV2DateTime(string pDateTime)
        {
            // RoundtripKind keeps the kind stated in the text, so a trailing Z gives a UTC
            // DateTime instead of local time; unparsable text throws FormatException.
            return DateTime.Parse(pDateTime, null, System.Globalization.DateTimeStyles.RoundtripKind);
        }

        public static string CleanPathForDropboxServer(string pPath)
        {
            // A null pPath passes both equality checks and throws at StartsWith.
            if (pPath == string.Empty)
            {
                return pPath;
            }
			
            if (pPath == Path.DirectorySeparatorChar.ToString())
            {
                return string.Empty;
            }
            if (!pPath.StartsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return Path.DirectorySeparatorChar + pPath;
            }

            return pPath;
        }

        public static string GetCloudDirectoryPath(string pPath)
        {
            if (String.IsNullOrEmpty(pPath))
            {
                return Path.DirectorySeparatorChar.ToString();
            }

            // GetDirectoryName drops the last segment and returns empty for "a" and null for the
            // root; either case becomes the separator.
            string path = Path.GetDirectoryName(pPath);
            if(String.IsNullOrEmpty(path))
            {
                path = Path.DirectorySeparatorChar.ToString();
            }

            return path;
        }

        public static string TranslateErrorMessage(string pMessage)
        {
            // Only insufficient_space is mapped; any other body, or null, gives an empty string.
            if (pMessage != null && pMessage.Contains("insufficient_space"))
            {
                return "Insufficient space on Dropbox account";
            }
            return String.Empty;
        }
    }
}
