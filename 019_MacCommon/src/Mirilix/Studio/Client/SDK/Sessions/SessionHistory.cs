using System.Collections.ObjectModel;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// The record of a session, oldest entry first; the record view follows the list as entries
    /// are added.
    /// </summary>
    public class SessionHistory
    {
        public SessionHistory()
        {
            Chats = new ObservableCollection<StudioSessionChat>();
            Filters = new HistoryFilters();
        }

        /// <summary>
        /// The kinds of entries the user has chosen to see.
        /// </summary>
        public HistoryFilters Filters { get; private set; }

        public ObservableCollection<StudioSessionChat> Chats { get; private set; }
    }
}
