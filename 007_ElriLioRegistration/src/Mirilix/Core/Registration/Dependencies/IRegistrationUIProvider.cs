namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    /// <summary>
    /// Creates the platform's dialogs for each screen of the registration wizard.
    /// </summary>
    public interface IRegistrationUIProvider
    {
        IRegistrationDialog CreateRegistrationDialog();

        IAuthorizationDialog CreateAuthorationSelectionDialog();

        IAuthorizationDialog CreateManualAuthorizationDialog();

        IRegistrationFinishDialog CreateFinishRegistrationDialog();

        IUIProgressWindow CreateProgressDialog(String pTitle);
    }
}
