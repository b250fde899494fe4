namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// The kind of an entry in a session's chat list; it picks the icon shown beside the entry.
    /// </summary>
    public enum ChatType
    {
        StudioAttendee,
        Pdf,
        Chat,
        Notification,
        Markup,
        SendReceipt,
        LoadMoreChats,
        Attendee,
        ChatMessage,
        Cloud9,
        Document,
        Session
    }
}
