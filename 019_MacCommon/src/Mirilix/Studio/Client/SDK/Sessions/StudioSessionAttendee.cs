using System.ComponentModel;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A user attending a session. The attendee lists redraw a row when one of its properties
    /// changes.
    /// </summary>
    public class StudioSessionAttendee : INotifyPropertyChanged
    {
        bool _online;
        string _statusMessage;
        StudioSessionAttendee _followTarget;
        AttendeePosition _position = new AttendeePosition(0, null, null);

        public event PropertyChangedEventHandler PropertyChanged;

        public int UserID { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// False while the attendee is not connected to the session; the lists then show no position.
        /// </summary>
        public bool Online
        {
            get { return _online; }
            set { _online = value; OnPropertyChanged(nameof(Online)); }
        }

        /// <summary>
        /// The status the attendee has set, shown after the name; empty when none is set.
        /// </summary>
        public string StatusMessage
        {
            get { return _statusMessage; }
            set { _statusMessage = value; OnPropertyChanged(nameof(StatusMessage)); }
        }

        /// <summary>
        /// The attendee this one follows; null when following no one.
        /// </summary>
        public StudioSessionAttendee FollowTarget
        {
            get { return _followTarget; }
            set { _followTarget = value; OnPropertyChanged(nameof(FollowTarget)); }
        }

        /// <summary>
        /// The document and page the attendee is looking at; never null (document id 0 means none).
        /// </summary>
        public AttendeePosition Position
        {
            get { return _position; }
            set { _position = value ?? new AttendeePosition(0, null, null); OnPropertyChanged(nameof(Position)); }
        }

        void OnPropertyChanged(string pName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pName));
        }
    }
}
