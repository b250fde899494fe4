namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A document of a session.
    /// </summary>
    public class StudioSessionDocument
    {
        public StudioSessionDocument()
        {
            Info = new StudioSessionDocumentInfo();
        }

        /// <summary>
        /// The document's number in the session and its file name.
        /// </summary>
        public SessionDocumentId Id { get; set; }

        public StudioSessionDocumentInfo Info { get; set; }
    }
}
