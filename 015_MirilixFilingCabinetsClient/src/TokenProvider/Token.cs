using System;

namespace Mirilix.FilingCabinets.Client.TokenProvider
{

    /// <summary>
    /// Class implementing Json web token.
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Gets or sets AccessToken.
        /// AccessToken is the token to be used as a Bearer token
        /// to access the service. The caller of the service typically would pass this Bearer token
        /// in an Http authorization header.
        /// </summary>
        public string AccessToken { get; set; }
        /// <summary>
        /// Gets or sets AccessTokenType.
        /// Access token type means the type of the token passed. The only value currently
        /// supported is Bearer.
        /// </summary>
        public string AccessTokenType { get; set; }
        /// <summary>
        /// Gets or sets ExpiresOn.
        /// ExpiresOn is the time of expiry of the AccessToken.
        /// </summary>
        public DateTimeOffset ExpiresOn { get; internal set; }
        /// <summary>
        /// Gets or sets IdToken.
        /// IdToken is used by the server side (web service) to validate the identity
        /// and for generating the AccessToken.
        /// </summary>
        public string IdToken { get; internal set; }
        /// <summary>
        /// Gets or sets TenantId.
        /// TenantId is the tenant guid.
        /// </summary>
        public string TenantId { get; internal set; }
    }
}
