namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate that this is in an active studio session
    /// </summary>
    public class InStudioSessionState : ACheckoutState
    {
        /// <summary>
        /// state is InStudioSession
        /// </summary>
        public InStudioSessionState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // While a studio session holds the file, all actions are false, the same as when
                // another user holds it, but it shows its own icon.
                return CheckoutStateEnu.InStudioSession;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
                // Checkout applies, but the session owns the file, so editing, check-out and
                // check-in all stay disabled.
                return true;
            }
        }
        /// <summary>
        /// cannot be modified.
        /// </summary>
        public override bool CanModify
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// cannot check out - it is in active session
        /// </summary>
        public override bool CanCheckOut
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// cannot check in.
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// state in session icon.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return IN_STUDIO_SESSION_ICON_PATH;
            }
        }
    }
}
