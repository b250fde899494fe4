namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate that someone on our account has checked this out
    /// </summary>
    public class CheckedOutByMeState : ACheckoutState
    {
        /// <summary>
        /// state is checkedOutByMe
        /// </summary>
        public CheckedOutByMeState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // GetConflictType treats this server state as a local checkout, so a newer server
                // copy yields SERVER_HAS_NEWER.
                return CheckoutStateEnu.CheckedOutByMe;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
                // Required and already held by us. This is one of only two states where CanCheckIn
                // is true; CheckedOutOfflineState is the other.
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
        /// can not check out, as we have already checked this out.
        /// </summary>
        public override bool CanCheckOut
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// can check in.
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// state checked out by you icon.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return CHECKED_OUT_BY_ME_ICON_PATH;
            }
        }
    }
}
