namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// sort of the core of much of this code. An object defining the checkout state of a given cloud entry.
    /// </summary>
    public abstract class ACheckoutState
    {
        /// <summary>
        /// Subclasses will hard-code their state here, which makes up for
        /// some other implementations we use internally; this is a public interface to it.
        /// </summary>
        public abstract CheckoutStateEnu State { get; }

        /// <summary>
        /// when false, - able to use for tagging remote documents
        /// </summary>
        public abstract bool IsCheckoutRequired { get; }
        /// <summary>
        /// can this be edited in the file manager?
        /// </summary>
        public abstract bool CanModify { get; }
        /// <summary>
        /// can this be checked out?
        /// </summary>
        public abstract bool CanCheckOut { get; }
        /// <summary>
        /// can this be checked in?
        /// </summary>
        public abstract bool CanCheckIn { get; }
        /// <summary>
        /// get the path (relative to TlsvrUnmanaged) to an icon representing this state
        /// </summary>
        public abstract string IconPath { get; }

        /// <summary>
        /// returns the appropriate ACheckoutState subclass, for an incoming CheckoutStateEnu, etc.
        /// </summary>
        /// <param name="pState"></param>
        /// <returns></returns>
        public static ACheckoutState FromCheckoutState(CheckoutStateEnu pState)
        {
            // Maps each enum value to a fresh state object. Any value not listed falls back to
            // CheckoutNotRequiredState, so an unknown stored value reads as editable with no
            // checkout needed.
            if (pState == CheckoutStateEnu.CheckoutNotRequired)
                return new CheckoutNotRequiredState();
            else if (pState == CheckoutStateEnu.NotCheckedOut)
                return new NotCheckedOutState();
            else if (pState == CheckoutStateEnu.CheckedOut)
                return new CheckedOutState();
            else if (pState == CheckoutStateEnu.CheckedOutByMe)
                return new CheckedOutByMeState();
            else if (pState == CheckoutStateEnu.InStudioSession)
                return new InStudioSessionState();
            else if (pState == CheckoutStateEnu.CheckedOutOffline)
                return new CheckedOutOfflineState();
            else if (pState == CheckoutStateEnu.NotUploadedToServer)
                return new NotUploadedToServerState();
            else if (pState == CheckoutStateEnu.InConflict)
                return new InConflictState();
            else if (pState == CheckoutStateEnu.Deleted)
                return new DeletedFromServerState();
            else
                return new CheckoutNotRequiredState();
        }

        /// <summary>
        /// when true, drag-drop operations in AListView's OnDrag should be cancelled.
        /// </summary>
        public virtual bool IsInConflict
        {
            get
            {
                // Only InConflictState overrides this to true.
                return false;
            }
        }
        /// <summary>
        /// value of CheckoutStateEnu when local state is newer than server - needs Upload.
        /// </summary>
        public virtual bool CanUpload
        {
            get
            {
                // Only NotUploadedToServerState returns true. CheckForDeletedOnServer relies on
                // that to avoid marking never-uploaded files as deleted.
                return false;
            }
        }
        /// <summary>
        /// value of CheckoutStateEnu when state has been deleted on server.
        /// </summary>
        public virtual bool CanDelete
        {
            get
            {
                // Only DeletedFromServerState returns true.
                return false;
            }
        }
        /// <summary>
        /// enum values determine order from local files table.
        /// </summary>
        public enum CheckoutStateEnu : int
        {
            /// <summary>
            /// The numeric values set the sort order in the local files table and may be stored in
            /// sync records. Add new members at the end; reordering or inserting changes both the
            /// order and the meaning of stored values.
            /// </summary>
            CheckoutNotRequired = 0,
            NotCheckedOut,
            CheckedOut,
            CheckedOutByMe,
            InStudioSession,
            CheckedOutOffline,
            InConflict,
            NotUploadedToServer,
            Deleted
        };
        /// <summary>
        /// icon for not checked out states
        /// </summary>
        public static string NOT_CHECKED_OUT_ICON_PATH = "Images/Studio/projects-locked-project-document.png";
        /// <summary>
        /// icon for checked out by someone else states
        /// </summary>
        public static string CHECKED_OUT_ICON_PATH = "Images/Studio/projects-file-checked-other.png";
        /// <summary>
        /// icon for checked out by you states
        /// </summary>
        public static string CHECKED_OUT_BY_ME_ICON_PATH = "Images/Studio/projects-file-checked-you.png";
        /// <summary>
        /// icon for checked out by you offline states
        /// </summary>
        public static string CHECKED_OUT_OFFLINE_ICON_PATH = "Images/Studio/studio-rogue-edit.png";
        /// <summary>
        /// icon for checked out by studio session states
        /// </summary>
        public static string IN_STUDIO_SESSION_ICON_PATH = "Images/Studio/projects-file-in-session.png";
        /// <summary>
        /// Created locally, needs to be uploaded.
        /// </summary>
        public static string NOT_UPLOADED_TO_SERVER_ICON_PATH = "Images/Sync/file-to-upload.png";
        /// <summary>
        /// Deleted locally, but still deleted on server, needs cleanup (delete local copy, etc.)
        /// </summary>
        public static string DELETED_ON_SERVER_ICON_PATH = "Images/Sync/delete-local.png";
        /// <summary>
        /// icon for in conflict states
        /// </summary>
        public static string IN_CONFLICT_ICON_PATH = "Images/Sync/conflict.png";
    }
}
