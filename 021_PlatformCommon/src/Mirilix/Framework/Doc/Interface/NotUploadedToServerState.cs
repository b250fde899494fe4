namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate that someone on our account has never uploaded this to server
    /// </summary>
    public class NotUploadedToServerState : ACheckoutState
    {
        /// <summary>
        /// state is NotUploadedToServer
        /// </summary>
        public NotUploadedToServerState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // CloudDocument.UpdateModifiedSyncFile sets this when it has to create a sync
                // record for a file that has none.
                return CheckoutStateEnu.NotUploadedToServer;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
                // Editable, but both check-out and check-in are false. The file has to be uploaded
                // before any checkout step applies.
                return true;
            }
        }
        /// <summary>
        /// modifiable.
        /// </summary>
        public override bool CanModify
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// cannot check out as it is checked out.
        /// </summary>
        public override bool CanCheckOut
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// cannot check in locatlly as we need to upload first, then check it out then in..
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// not uploaded to server icon.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return NOT_UPLOADED_TO_SERVER_ICON_PATH;
            }
        }

        /// <summary>
        /// value of CheckoutStateEnu when local state is newer than server - needs Upload.
        /// </summary>
        public override bool CanUpload
        {
            get
            {
                // CheckForDeletedOnServer relies on this to keep files that were never uploaded
                // from being marked Deleted.
                return true;
            }
        }
    }
}
