namespace Mirilix.Core.Registration
{
    /// <summary>
    /// The screen of the registration wizard a licence is on. The dialogs set it to say which
    /// screen comes next.
    /// </summary>
    public enum DataLicenseScreens
    {
        eRegistration,
        eAuthorization,
        eManual,
        eFinished,
        MIDDLE_DIALOG_1,
        MIDDLE_DIALOG_4,
        MIDDLE_DIALOG_5,
        ActivationScreen,
        SerialNumberScreen
    }
}
