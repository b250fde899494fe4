namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A document of a session.
    /// </summary>
    public class StudioSessionDocument
    {
        public StudioSessionDocumentInfo Info { get; set; }
    }
}
