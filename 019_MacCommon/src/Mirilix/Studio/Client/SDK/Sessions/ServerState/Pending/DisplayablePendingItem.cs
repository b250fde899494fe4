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
            Markup
        }
    }
}
