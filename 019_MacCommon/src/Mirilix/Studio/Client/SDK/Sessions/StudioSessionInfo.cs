using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A session in the user's recents: its name, its public id, and, once finished (archived),
    /// how near it is to expiring.
    /// </summary>
    public class StudioSessionInfo
    {
        /// <summary>
        /// How soon an archived session expires.
        /// </summary>
        public enum ExpirationWarning
        {
            None,
            Notice,
            Warning,
            Expired
        }

        public StudioSessionInfo(StudioItemId pId, string pName)
        {
            Id = pId;
            Name = pName;
        }

        public StudioItemId Id { get; private set; }

        public string Name { get; private set; }

        public bool Archived { get; set; }

        public ExpirationWarning Warning { get; set; }
    }
}
