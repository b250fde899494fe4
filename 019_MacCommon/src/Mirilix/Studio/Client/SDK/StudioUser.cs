namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The user signed in to a Studio server, with the connection that user's requests use.
    /// </summary>
    public class StudioUser
    {
        public StudioUser(AuthenticatedConnection pConnection, string pEmail, string pName)
        {
            authenticatedConnection = pConnection;
            Email = pEmail;
            Name = pName;
        }

        public AuthenticatedConnection authenticatedConnection { get; private set; }

        public string Email { get; private set; }

        /// <summary>
        /// The name the user goes by in sessions.
        /// </summary>
        public string Name { get; private set; }
    }
}
