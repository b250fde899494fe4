/*
 * Downloads an OpenID Connect discovery document over HTTP and turns its text into an
 * OpenIdConnectConfiguration through DeserializeOldConfigStream.TranslateOldConfig. A new
 * HttpClient is created and disposed for each call, and any failure is logged and then rethrown to
 * the caller.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Acme.RevuClient.Models;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Common.Utilities.Authenticators
{
    public class ConfigurationProvider : IConfigurationProvider
    {
        protected Lazy<ILogger> Logger = new Lazy<ILogger>(() => UtilitiesFactory.Worker.GetLogger());

        public async Task<OpenIdConnectConfiguration> GetConfiguration(string configAddress)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var result =
                        await
                            (await httpClient.GetAsync(configAddress)).Content.ReadAsStringAsync();
                    return DeserializeOldConfigStream.TranslateOldConfig(result);
                }
            }
            catch (Exception ex)
            {
                // The full exception text is logged under a fixed source label, and the bare throw
                // keeps the original stack trace for the caller.
                this.Logger.Value.Err("Configuration Provider", "" + ex, ex);
                throw;
            }
        }
    }
}
