/*
 * Describes the OAuth steps: building authorize code, token and refresh requests, parsing replies
 * into OAuthToken values, and running authentication or refresh through callbacks. The Consumer
 * property supplies the key, secret and endpoints.
 */
using System;
using TelbeNix.OAuth;

namespace TelbeNix
{
    public interface IOAuthAuthenticator
    {
        IOAuthConsumer Consumer
        {
            get;
        }

        string RequestAuthorizeCode();
        string RequestAuthorizeToken();

        string RequestRefreshToken(OAuthToken pToken);

        string GetOnce();

        OAuthToken ParseAuthorizationResponse(string pResponse);

        void Authenticate(Action<IConnection, ConnectionResponse> pResponseHandler,
            Action<IConnection, int, string> pErrorHandler, string pMethod);

        void RefreshToken(Action<IConnection, ConnectionResponse> pResponseHandler,
            OAuthToken pToken);

        OAuthToken ParseToken(string pPref);
    }
}
