namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// The server's record of a session document; UploaderID is the user who added it.
    /// </summary>
    public class SessionDocumentData
    {
        public int UploaderID { get; set; }
    }
}
