/*
 * Adapts Dropbox replies for the shared connection layer by supplying error text and status codes,
 * and it never marks an error as ignorable.
 */
using System;

namespace TelbeNix
{
    public class DropboxResponseTranslator : IServerResponseTranslator
    {
        public string GetErrorMessageFromResponse(string pServerResponse)
        {
            return DropboxUtilities.TranslateErrorMessage(pServerResponse);
        }

        public int RemapResponseStatusCode(int pStatusCode, string pServerResponse)
        {
            // A 409 whose body contains path/not_found is reported as 404. pServerResponse is read
            // only when the status is 409.
            if (pStatusCode == 409 && pServerResponse.Contains("path/not_found"))
            {
                return 404;
            }
            return pStatusCode;
        }

        public bool IgnoreError(int pCode)
        {
            return false;
        }
    }
}
