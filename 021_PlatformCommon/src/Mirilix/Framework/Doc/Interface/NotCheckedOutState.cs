namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// The file exists on the server and nobody holds it. It is read-only until it is checked out,
    /// which is the only action it allows.
    /// </summary>
    public class NotCheckedOutState : ACheckoutState
    {
        /// <summary>
        /// state is NotCheckedOut
        /// </summary>
        public NotCheckedOutState()
        {
        }
        /// <summary>
        /// State determines which type of checkstate
        /// this is - you can cast if you need to, but... know that there is a mapping
        /// </summary>
        /// <returns></returns>
        public override CheckoutStateEnu State
        {
            get
            {
                return CheckoutStateEnu.NotCheckedOut;
            }
        }
        public override bool IsCheckoutRequired
        {
            get
            {
                // Editing is blocked until a checkout happens, so CanEdit returns false for this
                // state.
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
        /// Yep.
        /// </summary>
        public override bool CanCheckOut
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Nope.
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Icon path for not checked out state.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return NOT_CHECKED_OUT_ICON_PATH;
            }
        }
    }
}
