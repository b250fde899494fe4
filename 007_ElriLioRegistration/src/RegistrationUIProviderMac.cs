namespace ElriLio.Registration
{
    using System;

    using Mirilix.Core.Registration.Dependencies;

    /// <summary>
    /// Each Create method returns a new dialog on every call.
    /// </summary>
    public class RegistrationUIProviderMac : IRegistrationUIProvider
    {
        #region Constructors and Destructors
        /// <summary>
        /// Constructor
        /// </summary>
        public RegistrationUIProviderMac()
        {
        }
        #endregion

        #region UI access

        /// <summary>
        /// Creates the platform specific dialog Mac -> RegistrationDialogMac used
        /// to prompt the user for Registration information.
        /// </summary>
        public IRegistrationDialog CreateRegistrationDialog()
        {
            return new RegistrationDialogMac();
        }

        /// <summary>
        /// Creates the platform specific dialog for the Authorization section of the wizard.
        /// </summary>
        /// <returns></returns>
        public IAuthorizationDialog CreateAuthorationSelectionDialog()
        {
            return new AuthorizationDialog();
        }

        /// <summary>
        /// Creates the platform specific dialog for the Manual Registration Environment.
        /// </summary>
        /// <returns></returns>
        public IAuthorizationDialog CreateManualAuthorizationDialog()
        {
            return new ManualRegistrationDialog();
        }

        /// <summary>
        /// Creates the platform specific dialog that is shown once Registration is finished.
        /// Usually informs the user Registration was successful.
        /// </summary>
        /// <returns></returns>
        public IRegistrationFinishDialog CreateFinishRegistrationDialog()
        {
            return new FinishRegistrationDialog();
        }

        public IUIProgressWindow CreateProgressDialog(String pTitle)
        {
            return new ProgressDialog(pTitle);
        }

        #endregion
    }
}
