/*
 * Hook for backend-specific error text, status-code remapping and error codes that can be ignored.
 */
namespace TelbeNix
{
    public interface IServerResponseTranslator
    {
        string GetErrorMessageFromResponse(string pServerResponse);
        int RemapResponseStatusCode(int pStatusCode, string pServerResponse);
        bool IgnoreError(int pCode);
    }
}
