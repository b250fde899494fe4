/*
 * Menu feature that toggles registration: it unregisters when already registered and otherwise
 * shows the registration dialog, and its label follows the current state.
 */
using System;

using Mac.Common.Application;
using Mac.Common.User;

using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
    public class RegistrationFeature : Feature
    {
        #region Constuctor

        public RegistrationFeature()
            : base("Registration", ResourcesMac.Registration, string.Empty)
        { }

        #endregion

        #region Feature Overrides

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            if (AApplicationMac.Core.IsRegistered())
            {
                AApplicationMac.Core.Unregister();
            }
            else
            {
                AApplicationMac.Core.ShowRegistration();
            }

            // Raised after the action with DisplayString as the sender; that property is read
            // again at this point and so carries the label for the new state.
            if(OnRegisteredChanged != null)
                OnRegisteredChanged(DisplayString, null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Computed on every read, so the label always reflects the registration state at that
        /// moment.
        /// </summary>
        public override string DisplayString
        {
            get {
                return AApplicationMac.Core.IsRegistered() ?
                Resources.StrUnRegister : Resources.StrRegister;
            }
        }

        #endregion

        public event EventHandler OnRegisteredChanged;
    }
}
