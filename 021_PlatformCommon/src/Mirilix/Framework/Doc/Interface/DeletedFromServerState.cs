using System.Linq;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate that someone on our account has deleted this from server
    /// </summary>
    public class DeletedFromServerState : ACheckoutState
    {
        /// <summary>
        /// state is Deleted
        /// </summary>
        public DeletedFromServerState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // CheckForDeletedOnServer sets this on local-only files that have a sync record
                // and cannot be uploaded.
                return CheckoutStateEnu.Deleted;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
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
                // Still editable locally even though the server copy is gone, so local edits are
                // not blocked while the record waits for cleanup.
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
        /// cannot check in as it is deleted from server.
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// deleted on server icon.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return DELETED_ON_SERVER_ICON_PATH;
            }
        }

        /// <summary>
        /// Deletified.
        /// </summary>
        public override bool CanDelete
        {
            get
            {
                // Only this state reports CanDelete, which marks the local copy for cleanup.
                return true;
            }
        }
    }
}
