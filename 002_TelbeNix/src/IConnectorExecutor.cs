/*
 * Runs work for a connector: a plain action, a prepared IConnection, or an HTTP request built from
 * a URL and ConnectionData, with variants that download to a file or upload from one. Request
 * results come back through callbacks, where a finished action gets the connection and response
 * and a failed action gets the connection, an integer code and a message.
 */
using System;

namespace TelbeNix
{
    public interface IConnectorExecutor
    {
        void Execute(Action pAction);

        void Execute(IConnection pConnection);

        /// <summary>
        /// The method defaults to GET and the translator to none; uploads default to PUT and take
        /// no translator.
        /// </summary>
        void Execute(string pUrl,
                     Action<IConnection, ConnectionResponse> pFinished,
                     Action<IConnection, int, string> pFailed,
                     ConnectionData pConnectionData,
                     string pHttpMethod = WebHttpMethod.Get,
                     IServerResponseTranslator pTranslator = null);

        void ExecuteDownload(string pUrl,
                             string pSaveLocation,
                             ConnectionData pConnectionData,
                             Action<IConnection, ConnectionResponse> pComplete,
                             Action<IConnection, int, string> pFailed,
                             string pHttpMethod = WebHttpMethod.Get,
                             IServerResponseTranslator pTranslator = null);

        void ExecuteUpload(string pUrl,
                           string pFileLocation,
                           ConnectionData pConnectionData,
                           Action<IConnection, ConnectionResponse> pComplete,
                           Action<IConnection, int, string> pFailed,
                           string pHttpMethod = WebHttpMethod.Put);
    }
}
