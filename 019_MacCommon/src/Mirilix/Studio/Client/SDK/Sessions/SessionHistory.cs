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
        }

        public ObservableCollection<StudioSessionChat> Chats { get; private set; }
    }
}
