namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A user attending a session.
    /// </summary>
    public class StudioSessionAttendee
    {
        public int UserID { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }
    }
}
