/*
 * Contract for loading an OpenID Connect configuration from a given address.
 */
using System.Threading.Tasks;
using Mirilix.Acme.RevuClient.Models;

namespace Mirilix.Common.Utilities.Authenticators
{
    public interface IConfigurationProvider
    {
        Task<OpenIdConnectConfiguration> GetConfiguration(string configAddress);
    }
}
