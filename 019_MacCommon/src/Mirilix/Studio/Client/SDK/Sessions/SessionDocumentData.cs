namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// The server's record of a session document; UploaderID is the user who added it, Source
    /// the file it was added from on that user's computer, Size its length in bytes.
    /// </summary>
    public class SessionDocumentData
    {
        public int UploaderID { get; set; }

        public string Source { get; set; }

        public long Size { get; set; }
    }
}
