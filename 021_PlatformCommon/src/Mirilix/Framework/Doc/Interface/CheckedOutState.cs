namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate another/unknown user has checked this out
    /// </summary>
    public class CheckedOutState : ACheckoutState
    {
        /// <summary>
        /// state is CheckedOut
        /// </summary>
        public CheckedOutState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // Someone else holds the checkout. Every action is false here, and GetConflictType
                // reports CHECKED_OUT_BY_SOMEONE_ELSE when the local record also claims a
                // checkout.
                return CheckoutStateEnu.CheckedOut;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
                // Required but held by another user, so neither check-out nor check-in is offered.
                return true;
            }
        }
        /// <summary>
        /// change able?  no, because it is check out by othre
        /// </summary>
        public override bool CanModify
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// cannot check out as this is checked out by someone else.
        /// </summary>
        public override bool CanCheckOut
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// cannot check in as this is checked out by someone else.
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// checked out icon
        /// </summary>
        public override string IconPath
        {
            get
            {
                return CHECKED_OUT_ICON_PATH;
            }
        }
    }
}
