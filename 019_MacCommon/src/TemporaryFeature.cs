/*
 * Provides a keyless menu feature whose enabled state is recomputed from a supplied function on
 * every read. Assigning Enabled reaches the base but does not change what the getter returns.
 */
using System;
using Mac.Common.User;

namespace Mac.Common
{
    public class TemporaryFeature : Feature
    {
        #region Fields
        private Func<bool> _enabledLogic;
        #endregion
        #region Constructors
        public TemporaryFeature (string pImagePath, string pDisplayString, EventHandler pHandler,  Func<bool> pEnabledLogic) : base(string.Empty, pImagePath, pDisplayString, pHandler)
        {
            _enabledLogic = pEnabledLogic;
        }
        #endregion
        #region Properties
        public override bool Enabled
        {
            get
            {
                // The function is called on every read; this throws if it was passed as null.
                return _enabledLogic ();
            }
            set
            {
                base.Enabled = value;
            }
        }
        #endregion
    }
}
