namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// What is known of a session document.
    /// </summary>
    public class StudioSessionDocumentInfo
    {
        public SessionDocumentData data { get; set; }
    }
}
