using System;
using System.Text;
using IdentityModel;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.Utilities.Authenticators
{
    /// <summary>
    /// Reads claims from the payload of a JWT (not checking its signature); a token that is not a
    /// JWT gives null.
    /// </summary>
    public static class AuthenticatorHelper
    {
        private static JObject ReadPayload(string pJwtToken)
        {
            var parts = pJwtToken?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[1])));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static DateTimeOffset? ExtractExpiresOnFromJwtToken(string pJwtToken)
        {
            var exp = ReadPayload(pJwtToken)?["exp"];
            if (exp == null)
            {
                return null;
            }

            return DateTimeOffset.FromUnixTimeSeconds(exp.Value<long>());
        }

        public static string ExtractUserNameFromJwtToken(string pJwtToken, string pUserNameField)
        {
            return ReadPayload(pJwtToken)?[pUserNameField]?.ToString();
        }

        public static string ExtractSubjectFromJwtToken(string pJwtToken)
        {
            return ReadPayload(pJwtToken)?["sub"]?.ToString();
        }
    }
}
