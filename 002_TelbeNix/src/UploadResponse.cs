/*
 * Holds the result of an upload request: the reply text or an error message, an error flag, and
 * optional response headers. Values are set once in the constructor, and the headers stay null
 * unless passed in.
 */
using System;
using System.Collections.Generic;

namespace TelbeNix
{
    public class UploadResponse
    {
        #region Private members

        private string _message;
        private Boolean _isError;

        #endregion

        #region Constructors

        public UploadResponse(string pMessage, Boolean pIsError, Dictionary<string, string> pHeaders = null)
        {
            _message            = pMessage;
            _isError            = pIsError;
            ResponseHeaders  = pHeaders;
        }

        #endregion

        #region Accessors

        public Dictionary<string, string> ResponseHeaders { get; private set; }
        public string Message { get { return _message; } }
        public Boolean IsError { get { return _isError; } }

        #endregion
    }
}
