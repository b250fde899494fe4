namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// Which kinds of entries of a session record are shown; a new set shows every kind.
    /// </summary>
    public class HistoryFilters
    {
        public HistoryFilters()
        {
            ShowChat = true;
            ShowMarkup = true;
            ShowDocument = true;
            ShowAttendee = true;
            ShowAlert = true;
        }

        public bool ShowChat { get; set; }

        public bool ShowMarkup { get; set; }

        public bool ShowDocument { get; set; }

        public bool ShowAttendee { get; set; }

        public bool ShowAlert { get; set; }
    }
}
