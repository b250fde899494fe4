/*
 * The Dropbox authenticator adds nothing to AOAuth2Authenticator, so the Dropbox-specific parts
 * are the consumer's credentials and addresses. The caller sets Code once the user has signed in,
 * and the token request then reads it.
 */
using System;
using Newtonsoft.Json;
using TelbeNix.OAuth;
using Mirilix.PDF.Util;
using Foundation;

namespace TelbeNix
{
    /// <summary>
    /// Runs the Dropbox authorization-code flow and parses its token replies.
    /// </summary>
    public class DropboxOAuthAuthenticator : AOAuth2Authenticator
    {
        public DropboxOAuthAuthenticator(IOAuthConsumer pConsumer) : base(pConsumer)
        {
        }
    }

    /// <summary>
    /// Supplies the app credentials and OAuth endpoints for Dropbox.
    /// </summary>
    public class DropboxOAuthConsumer : IOAuthConsumer
    {
        public DropboxOAuthConsumer()
        {
        }

        public string Host
        {
            get { return "https://api.dropbox.com/"; }
        }

        public string AuthorizeHost
        {
            get { return "https://www.dropbox.com/"; }
        }

        public String ConsumerKey
        {
            get { return "YOUR_DROPBOX_APP_KEY"; }
        }

        public String ConsumerSecret
        {
            get { return "YOUR_DROPBOX_APP_SECRET"; }
        }

        public String RequestCodeUrl
        {
            // RequestAuthorizeCode uses this value as the base of the sign-in address and appends
            // its query to it.
            get { return "https://www.dropbox.com/oauth2/authorize"; }
        }

        public String RequestTokenUrl
        {
            // Both the code exchange and the token refresh post to this address.
            get { return "https://api.dropboxapi.com/oauth2/token"; }
        }

        /// <summary>
        /// While this is null, the token request sends an empty code.
        /// </summary>
        public String Code { get; set; }
    }
}
