using System;
using IdentityModel.Client;

namespace Mirilix.Core.Utilities.Networking
{
    /// <summary>
    /// An authorize endpoint's address for IdentityModel's CreateAuthorizeUrl, made from a Uri
    /// (IdentityModel 7's RequestUrl takes the address as a string).
    /// </summary>
    public class AuthorizeRequest : RequestUrl
    {
        public AuthorizeRequest(Uri authorizeEndpoint) : base(authorizeEndpoint.AbsoluteUri)
        {
        }
    }
}
