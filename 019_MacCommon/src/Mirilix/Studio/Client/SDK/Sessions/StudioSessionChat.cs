using System;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// One entry in a session's chat list.
    /// </summary>
    public class StudioSessionChat
    {
        public ChatType Type { get; set; }

        /// <summary>
        /// For a markup entry, the markup type name the icon is chosen by (an annotation type name,
        /// or "Status", "Group", "MultipleMarkups"); empty when the markup was deleted.
        /// </summary>
        public string IconType { get; set; }

        /// <summary>
        /// The entry's number in the session record, shown before it; the first entry is 1.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Who the entry is from, shown bold before the message.
        /// </summary>
        public string Name { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// When the server took the entry (UTC); DateTime.MinValue when it did not say.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// The session document (its id) the entry is about, as a markup entry is; null when none.
        /// </summary>
        public int? DocumentID { get; set; }

        /// <summary>
        /// The page (its index) of that document the entry is about; null when none.
        /// </summary>
        public int? Page { get; set; }
    }
}
