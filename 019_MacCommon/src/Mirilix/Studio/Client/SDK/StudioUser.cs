namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The user signed in to a Studio server, with the connection that user's requests use.
    /// </summary>
    public class StudioUser
    {
        public StudioUser(AuthenticatedConnection pConnection)
        {
            authenticatedConnection = pConnection;
        }

        public AuthenticatedConnection authenticatedConnection { get; private set; }
    }
}
