namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// used to indicate that this is in conflict
    /// </summary>
    public class InConflictState : ACheckoutState
    {
        /// <summary>
        /// state is InConflict
        /// </summary>
        public InConflictState() : base()
        {
        }
        /// <summary>
        /// indicates the state of this entry, and can therefore be cast to the appropriate subclass 
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // This state has to come from a stored sync record. GetConflictType returns a
                // ConflictTypeEnu and never builds this state itself.
                return CheckoutStateEnu.InConflict;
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
        /// can be modified, but will create conflict
        /// </summary>
        public override bool CanModify
        {
            get
            {
                // Editable, but check-out and check-in are both false until the conflict is
                // resolved.
                return true;
            }
        }
        /// <summary>
        /// cannot check out - it is checked in, but has file cruft in it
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
        /// indicates that this is comflicted
        /// </summary>
        public override bool IsInConflict
        {
            get
            {
                // The only state that overrides IsInConflict to true.
                return true;
            }
        }
        /// <summary>
        /// in conflict icon.
        /// </summary>
        public override string IconPath
        {
            get
            {
                return IN_CONFLICT_ICON_PATH;
            }
        }
    }
}
