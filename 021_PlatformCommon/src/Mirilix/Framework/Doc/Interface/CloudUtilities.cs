/*
 * Maps connector failure codes either to thrown exceptions or to recorded account state. A 401
 * (HTTP Unauthorized) is treated as a revoked authentication token, and any other code as a
 * general connector error. ClearExceptionState later returns the state to OK.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using TelbeNix;
    using SelleTro.Logging;

    public static class CloudUtilities
    {
        /// <summary>
        /// Here, to avoid checking status codes in the query strings.  This will be used in all connector failed
        /// callbacks.
        /// </summary>
        public static void ThrowConnectorException(int pCode, string pMessage)
        {
            if (pCode == 401)
            {
                throw new AuthenticationTokenRevokedException(pCode, pMessage);
            }
            throw new CloudConnectorException(pCode, pMessage);
        }

        /// <summary>
        /// Records a failure without throwing. A 401 revokes the token instead of recording an
        /// exception state, and in both cases the monitor is cleaned up last.
        /// </summary>
        public static void SetExceptionState(ACloudStorageAccount pAccount, FilenameMonitor pMonitor, int pCode, string pMessage)
        {
            if (pCode == 401)
            {
                pAccount.RevokeAuthenticationToken();
            }
            else
            {
                var cex = new CloudConnectorException(pCode, pMessage);
                pAccount.CurrentState.State = CloudStorageStateType.Exception;
                pAccount.CurrentState.Message = ACloudStorageAccount.GetMessage(cex);
                pAccount.CurrentState.Exception = cex;
            }
            CloudOperation<string>.Cleanup(pMonitor);
        }

        public static void ClearExceptionState(ACloudStorageAccount pAccount)
        {
            pAccount.CurrentState.State = CloudStorageStateType.OK;
            pAccount.CurrentState.Message = string.Empty; ;
            pAccount.CurrentState.Exception = null;
        }
    }
}
