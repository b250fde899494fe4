/*
 * Deserializes the JSON with Json.NET into OpenIdConnectConfigurationInfo and copies its four
 * endpoint URLs into a new OpenIdConnectConfiguration. Any other fields of the document are not
 * carried over.
 */
using Mirilix.Acme.RevuClient.Models;
using Newtonsoft.Json;

namespace Mirilix.Common.Utilities.Authenticators
{
    /// <summary>
    /// Reads a discovery document (the JSON field names of OpenIdConnectConfigurationInfo) into
    /// the program's OpenIdConnectConfiguration.
    /// </summary>
    public static class DeserializeOldConfigStream
    {
        public static OpenIdConnectConfiguration TranslateOldConfig(string json)
        {
            var info = JsonConvert.DeserializeObject<OpenIdConnectConfigurationInfo>(json);
            // JSON text that is the literal null yields no object, so no configuration is
            // returned. Malformed JSON throws instead.
            if (info == null)
            {
                return null;
            }

            return new OpenIdConnectConfiguration
            {
                AuthorizationEndpoint = info.AuthorizationEndpoint,
                TokenEndpoint = info.TokenEndpoint,
                EndSessionEndpoint = info.EndSessionEndpoint,
                UserInfoEndpoint = info.UserInfoEndpoint
            };
        }
    }
}
