namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate that someone on our account has checked this out and is offline
    /// </summary>
    public class CheckedOutOfflineState : ACheckoutState
    {
        /// <summary>
        /// state is CheckedOutOffline
        /// </summary>
        public CheckedOutOfflineState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // GetConflictType always counts a local record in this state as checked out by us,
                // even if the server no longer agrees.
                return CheckoutStateEnu.CheckedOutOffline;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
                // Flags match CheckedOutByMeState: editable, can check in, cannot check out. Only
                // the icon and the way conflicts are judged differ.
                return true;
            }
        }
        /// <summary>
        /// is modifiable.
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
        /// can check in this time!
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// checked out offline icon.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return CHECKED_OUT_OFFLINE_ICON_PATH;
            }
        }
    }
}
