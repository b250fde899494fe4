using System;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{
    /// <summary>
    /// A session change waiting to be sent. When sending it fails, UploadError says why, and
    /// ErrorReportedToUser records that the user has been told once.
    /// </summary>
    public class PendingItem
    {
        /// <summary>
        /// What the change is, as the user is shown it.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Why the last attempt to send failed; null while none has.
        /// </summary>
        public Exception UploadError { get; set; }

        public bool ErrorReportedToUser { get; set; }
    }
}
