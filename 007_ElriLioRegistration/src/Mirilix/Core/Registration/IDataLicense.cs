/*
 * Describes one product code's licence as the registration wizard reads and changes it. Keys are
 * checked through RegisterKeys and AuthorizeKeys, and ErrorMessage holds the reason for a refusal.
 * CurrentScreen is the shared state the model's wizard reads to pick which dialog to show next.
 */
namespace Mirilix.Core.Registration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The licence of one product code, as the registration dialogs read and change it. Registered,
    /// Authorized and IsTempAuthorized answer with the text "True" or "False".
    /// </summary>
    public interface IDataLicense
    {
        ProductCodeEnum ProductCode { get; }

        String ProductName { get; }

        String Registered { get; set; }

        String Authorized { get; }

        String SerialNumber { get; }

        /// <summary>
        /// ShowInProcess resets this to eRegistration for every licence before the wizard starts,
        /// and keeps looping while a dialog changes it.
        /// </summary>
        DataLicenseScreens CurrentScreen { get; set; }

        String TrialSubtitle { get; }

        String InfoFormated { get; }

        Int32 TrialRemainingUses { get; }

        String VersionNumberString { get; }

        String VersionNumberStringFormated { get; }

        String ProductKeyFormatted { get; }

        String ProductKeyFormattedMasked { get; }

        String ComputerID { get; }

        String ComputerKey { get; }

        String ContactURL { get; }

        String ContactEmail { get; }

        String ErrorMessage { get; }

        /// <summary>
        /// RegistrationModel passes this to the finish dialog as its pShowFinish flag.
        /// </summary>
        Boolean ShowFinishScreen { get; }

        Boolean DisplayTrial(Boolean pForceDisplay);

        Boolean RegisterKeys(String pSerialNumber, String pKey1, String pKey2);

        Boolean CheckOtherProductCodes(String pSerialNumber, String pKey1, String pKey2, List<ProductCodeEnum> pProductCodes);

        Boolean CheckUnregKey(String pKey);

        Boolean AuthorizeKeys(String pKey);

        String IsTempAuthorized(Boolean pFirstCheck);
    }
}
