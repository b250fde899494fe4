namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
    /// <summary>
    /// A session change that is waiting to be sent, as the pending list shows it.
    /// </summary>
    public class DisplayablePendingItem
    {
        /// <summary>
        /// The kind of pending change; it picks the icon shown beside the item.
        /// </summary>
        public enum ItemType
        {
            StudioAttendee,
            Pdf,
            Chat,
            Notification,
            Markup,
            Document,
            DocumentOpen
        }

        public DisplayablePendingItem(ItemType pType, string pMarkupIconType, string pStatusString, string pMessage)
        {
            Type = pType;
            MarkupIconType = pMarkupIconType;
            StatusString = pStatusString;
            Message = pMessage;
        }

        public ItemType Type { get; private set; }

        /// <summary>
        /// For a markup, the markup type whose icon is shown; otherwise null.
        /// </summary>
        public string MarkupIconType { get; private set; }

        /// <summary>
        /// What is waiting ("Uploading", "Sending" …), shown bold before the message.
        /// </summary>
        public string StatusString { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// For a document, the path of the file waiting to be sent or opened; otherwise null.
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// The record entry a pending chat becomes: the next entry of the session record, holding
        /// the message.
        /// </summary>
        public StudioSessionChat CreateChat(SessionHistory pHistory)
        {
            return new StudioSessionChat
            {
                Type = ChatType.ChatMessage,
                Index = pHistory.Chats.Count + 1,
                Message = Message
            };
        }
    }
}
