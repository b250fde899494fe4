namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    using Mirilix.Core.Utilities.GUI;

    /// <summary>
    /// An authorization screen (the online or manual choice, or manual authorization).
    /// </summary>
    public interface IAuthorizationDialog
    {
        BBDialogResult ShowModal(IWindow pOwner, Boolean pStayOnTop, IDataLicense pLicense, RegistrationModel pModel);
    }
}
