/*
 * Obtains an access token for the configured resource through the ADAL client-credentials flow,
 * using the client id and secret given at construction, and copies the result into the library's
 * own Token type.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Threading.Tasks;

namespace Mirilix.FilingCabinets.Client.TokenProvider
{
    public class JwtTokenProvider: ITokenProvider
    {
        private readonly TokenCache _cache;
        private readonly string _clientId;
        private readonly string _authority;
        private readonly string _resource;
        private readonly string _secret;

        public JwtTokenProvider(TokenCache cache, string authority, string clientId, string resource, string secret)
        {
            _clientId = clientId;
            _authority = authority;
            _resource = resource;
            _cache = cache;
            _secret = secret;
        }
        public async Task<Token> GetJwtToken()
        {
            // A new context is built on each call, but it is given the shared TokenCache, so a
            // token ADAL has cached for the same authority, resource and client can be returned
            // instead of a fresh request.
            var context = new AuthenticationContext(_authority, _cache);
            var result = await context.AcquireTokenAsync(_resource, new ClientCredential(_clientId, _secret));
            return new Token { AccessToken = result.AccessToken, AccessTokenType = result.AccessTokenType, ExpiresOn = result.ExpiresOn, IdToken = result.IdToken, TenantId = result.TenantId };
        }

    }
}
