namespace Mirilix.Core.Registration.Dependencies
{
    using System;
    using System.Collections.Generic;

    using Mirilix.Core.Utilities.GUI;

    /// <summary>
    /// The serial number and product key screen. PrimaryIndex gives the licence the keys were
    /// finally registered to.
    /// </summary>
    public interface IRegistrationDialog
    {
        Int32 PrimaryIndex { get; }

        BBDialogResult ShowModal(IWindow pOwner, Boolean pStayOnTop, Boolean pForceDisplay, Int32 pPrimaryIndex, List<IDataLicense> pLicenses, RegistrationModel pModel);
    }
}
