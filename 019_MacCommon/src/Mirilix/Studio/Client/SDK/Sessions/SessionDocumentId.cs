namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Names a session document: its number in the session and its file name.
    /// </summary>
    public class SessionDocumentId
    {
        public SessionDocumentId(int pId, string pName)
        {
            id = pId;
            name = pName;
        }

        public int id { get; private set; }

        public string name { get; private set; }
    }
}
