using Newtonsoft.Json.Linq;

namespace Mirilix.Api.Client
{
    public partial class ApiResponse<T>
    {
        /// <summary>
        /// The value under key in ResponseDictionary, read as TV; default(TV) when there is no
        /// dictionary or no such key. Objects and arrays come as JSON tokens and are converted.
        /// </summary>
        public TV GetValueFromResponseDictionary<TV>(string key)
        {
            object value;
            if (ResponseDictionary == null || !ResponseDictionary.TryGetValue(key, out value) || value == null)
            {
                return default(TV);
            }

            if (value is TV)
            {
                return (TV)value;
            }

            var token = value as JToken ?? JToken.FromObject(value);
            return token.ToObject<TV>();
        }
    }
}
