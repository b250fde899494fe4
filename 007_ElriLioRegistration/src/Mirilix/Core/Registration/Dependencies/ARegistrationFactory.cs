namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    using Mirilix.Core.Utilities.Dependencies;

    /// <summary>
    /// The platform's registration parts: each platform derives its factory from this class and
    /// registers it with RegistrationFactory.Create.
    /// </summary>
    public abstract class ARegistrationFactory
    {
        /// <summary>
        /// The provider that creates the dialogs of the registration wizard.
        /// </summary>
        public abstract IRegistrationUIProvider GetRegistrationUIProvider();

        public abstract Boolean GetEdition(out Int32 pEdition);

        /// <summary>
        /// The store that keeps licence data and computer IDs on this platform.
        /// </summary>
        public abstract IDataLicenseSerializer CreateDataLicenseSerializer();

        public abstract String RegsteinPath { get; }

        public abstract String LanguageCode { get; }

        public abstract Int32 PrevPingResponse { get; set; }

        /// <summary>
        /// A message box that shows the registration messages under the given title.
        /// </summary>
        public abstract IUIMsgBox CreateMsgBox(String pResource, String pHelpFile, String pTitle, ILogger pLogFile);
    }
}
