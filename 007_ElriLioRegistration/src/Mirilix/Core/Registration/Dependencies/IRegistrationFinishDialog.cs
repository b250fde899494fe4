namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    using Mirilix.Core.Utilities.GUI;

    /// <summary>
    /// The last screen of the wizard: confirms that the licence is registered and authorized.
    /// </summary>
    public interface IRegistrationFinishDialog
    {
        BBDialogResult ShowModal(IWindow pOwner, Boolean pStayOnTop, Boolean pShowFinish, IDataLicense pLicense, RegistrationModel pModel);
    }
}
