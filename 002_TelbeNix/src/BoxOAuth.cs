/*
 * The Box authenticator adds nothing to AOAuth2Authenticator, so the Box-specific parts are
 * BoxConsumer's credentials and addresses. The caller sets Code after sign-in, and the token
 * request reads it from there.
 */
using System;
using Newtonsoft.Json;
using TelbeNix.OAuth;
using Mirilix.PDF.Util;
using Foundation;

namespace TelbeNix
{
    /// <summary>
    /// Runs the Box authorization-code flow and parses its token replies.
    /// </summary>
    public class BoxOAuthAuthenticator : AOAuth2Authenticator
    {
        public BoxOAuthAuthenticator(IOAuthConsumer pConsumer) : base(pConsumer)
        {
        }
    }

    /// <summary>
    /// Supplies the app credentials and OAuth endpoints for Box.
    /// </summary>
    public class BoxConsumer : IOAuthConsumer
    {
        public BoxConsumer()
        {
        }

        public string Host
        {
            get { return "https://www.box.com/api/"; }
        }

        public string AuthorizeHost
        {
            get { return "https://account.box.com/"; }
        }

        public String ConsumerKey
        {
            get { return "YOUR_BOX_API_KEY"; }
        }

        public String ConsumerSecret
        {
            get { return "YOUR_BOX_API_SECRET"; }
        }

        /// <summary>
        /// RequestAuthorizeCode starts the sign-in address from this value and adds the query
        /// parameters.
        /// </summary>
        public String RequestCodeUrl
        {
            get { return "https://account.box.com/api/oauth2/authorize"; }
        }

        /// <summary>
        /// Both the code exchange and RefreshToken post to this address.
        /// </summary>
        public String RequestTokenUrl
        {
            get { return "https://api.box.com/oauth2/token"; }
        }

        /// <summary>
        /// Until this is set, the token request sends an empty code.
        /// </summary>
        public String Code { get; set; }
    }
}
