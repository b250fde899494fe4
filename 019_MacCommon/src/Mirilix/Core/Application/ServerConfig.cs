namespace Mirilix.Core.Application
{
    /// <summary>
    /// One Studio server profile: the server's address with the account used on it.
    /// </summary>
    public class ServerConfig
    {
        public string ServerURL { get; set; }

        public string ServerEmail { get; set; }

        public string ServerPassword { get; set; }

        /// <summary>
        /// What a list shows for the password: a fixed row of dots when one is stored, so its
        /// length is not shown either, else nothing.
        /// </summary>
        public string DisplayedPassword()
        {
            return string.IsNullOrEmpty(ServerPassword) ? string.Empty : new string('\u2022', 8);
        }
    }
}
