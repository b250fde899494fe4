namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// This state is for signifying undefined checkout state - 
    /// explicitly, no check out is required and can modify, and there is nothing such as conflict
    /// (it will never return results of IsInConflict indicating true - use InConflictState instead).
    /// </summary>
    public class CheckoutNotRequiredState : ACheckoutState
    {
        /// <summary>
        /// state is set to CheckoutNotRequired
        /// </summary>
        public CheckoutNotRequiredState()
        {
        }

        /// <summary>
        /// State determines which type of checkstate
        /// this is - you can cast if you need to, but... know that there is a mapping
        /// </summary>
        public override CheckoutStateEnu State
        {
            get
            {
                // FromCheckoutState also returns this state for any unrecognised enum value, and
                // ACloudStorageDocument uses it when there is no sync file.
                return CheckoutStateEnu.CheckoutNotRequired;
            }
        }
        /// <summary>
        /// when false, - able to use for tagging remote documents
        /// </summary>
        public override bool IsCheckoutRequired
        {
            get
            {
                // No checkout is needed, and CanModify is true, so the file can be edited without
                // any check-in/check-out step.
                return false;
            }
        }
        /// <summary>
        /// can this be edited in the file manager?
        /// </summary>
        public override bool CanModify
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// can this be checked out?
        /// </summary>
        public override bool CanCheckOut
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// can this be checked in?
        /// </summary>
        public override bool CanCheckIn
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Path to an appropriate icon for this state
        /// </summary>
        public override string IconPath
        {
            get
            {
                // It shares the not-checked-out icon, so the two states look the same in the UI
                // even though only this one allows editing.
                return NOT_CHECKED_OUT_ICON_PATH;
            }
        }
    }
}
