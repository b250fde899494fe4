/*
 * Callback contract for WKWebView navigation notifications, plus a login result with a token, a
 * code, an optional lifetime and a URL.
 */
using System;

using Foundation;
using WebKit;

namespace Mac.Common
{
    public interface INavigationListener
    {
        void OnNavigated(WKWebView webView);

        void OnNavigating(WKWebView webView);

        void OnLogin(String idToken, String code, TimeSpan? expiresIn, Uri url);

    }
}
