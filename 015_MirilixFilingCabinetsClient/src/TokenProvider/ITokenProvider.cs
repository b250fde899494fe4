using System.Threading.Tasks;

namespace Mirilix.FilingCabinets.Client.TokenProvider
{
    /// <summary>
    /// Gives the token StudioClient sends with each call.
    /// </summary>
    public interface ITokenProvider
    {
        Task<Token> GetJwtToken();
    }
}
