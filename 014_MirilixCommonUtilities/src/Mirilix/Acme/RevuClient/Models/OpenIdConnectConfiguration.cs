namespace Mirilix.Acme.RevuClient.Models
{
    /// <summary>
    /// The endpoints of an OpenID Connect provider, read from its discovery document.
    /// </summary>
    public class OpenIdConnectConfiguration
    {
        public string AuthorizationEndpoint { get; set; }

        public string TokenEndpoint { get; set; }

        public string EndSessionEndpoint { get; set; }

        public string UserInfoEndpoint { get; set; }
    }
}
