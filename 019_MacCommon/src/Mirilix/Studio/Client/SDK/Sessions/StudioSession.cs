using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A session the user is in: its documents, its record and the user's id in it.
    /// </summary>
    public partial class StudioSession
    {
        public StudioSession(int pUserID)
        {
            UserID = pUserID;
            Documents = new List<StudioSessionDocument>();
            History = new SessionHistory();
        }

        public int UserID { get; private set; }

        /// <summary>
        /// The session's id as the server knows it; null until the server has given one.
        /// </summary>
        public string ID { get; set; }

        public List<StudioSessionDocument> Documents { get; private set; }

        /// <summary>
        /// The session's record: chats, markup changes and notices, oldest first.
        /// </summary>
        public SessionHistory History { get; private set; }
    }
}
