namespace ElriLio.Registration
{
    using System;

    // Internal Libraries
    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Core.Utilities.Dependencies;

    /// <summary>
    /// Factory class that returns platform specifc components
    /// for the Mac OSX platform.
    /// </summary>
    public class FactoryRegistrationMac : ARegistrationFactory
    {
        /// <summary>
        /// The provider is built on first use and then reused, so every caller of
        /// GetRegistrationUIProvider on this factory shares one instance.
        /// </summary>
        private Lazy<RegistrationUIProviderMac> _uiProvider = new Lazy<RegistrationUIProviderMac>(() => 
        {
            return new RegistrationUIProviderMac();
        });

        #region Constructors and Destructors

        /// <summary>
        /// The protected Constructor for FactoryRegistrationMac.
        /// </summary>
        protected FactoryRegistrationMac()
        {
        }

        /// <summary>
        /// Creates a new instance of FactoryRegistrationMac and sets it the <see cref="RegistrationFactory.Worker"/> field
        /// depending on the paramater pInitializeSingleton. If pInitializeSingleton is true, then FactoryRegistrationMac will
        /// return the first instance of FactoryRegistrationMac in the <see cref="RegistrationFactory.Worker"/> field. If there is none,
        /// it will create a new instance of FactoryRegistrationMac and assign it.
        /// </summary>
        /// <param name="pInitializeSingleton">Flag to determine if it should return a singleton or a new FactoryRegistrationMac</param>
        public static FactoryRegistrationMac Create(Boolean pInitializeSingleton = true)
        {
            // With the flag set, at most one factory of this type is registered with
            // RegistrationFactory; a Worker of some other factory type is replaced by a new one.
            if (pInitializeSingleton)
            {
                if (RegistrationFactory.Worker is FactoryRegistrationMac)
                {
                    return RegistrationFactory.Worker as FactoryRegistrationMac;
                }
                else
                {
                    FactoryRegistrationMac factory = new FactoryRegistrationMac();
                    // Registering the new instance makes later calls with the flag set return this
                    // same object.
                    RegistrationFactory.Create(factory);
                    return factory;
                }
            }
            else
            {
                // This instance is not registered, so RegistrationFactory.Worker is left as it
                // was.
                return new FactoryRegistrationMac();
            }
        }
        #endregion

        #region GetData

        /// <summary>
        /// Returns the <see cref="RegistrationUIProviderMac"/> that creates the dialogs used to prompt the user
        /// when the application needs to present a Registration Dialog.
        /// </summary>
        /// <returns></returns>
        public override IRegistrationUIProvider GetRegistrationUIProvider()
        {
            return _uiProvider.Value;
        }

        #endregion

        #region ILicense Functions

        public override bool GetEdition(out int pEdition)
        {
            // The edition is always reported as 0 and the call always succeeds.
            pEdition = 0;
            return true;
        }

        /// <summary>
        /// Creates the platform IDataLicenseSerializer that will be used to store, retrieve
        /// IDataLicenses. Major difference between platforms is WIN uses a Registry and
        /// Mac uses a KeyChain.
        /// </summary>
        /// <returns></returns>
        public override IDataLicenseSerializer CreateDataLicenseSerializer()
        {
            return new DataLicenseSerializerMac();
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Always empty on this platform.
        /// </summary>
        public override String RegsteinPath
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// No language code is provided on Mac.
        /// </summary>
        public override String LanguageCode
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always reads 1; values that are set are discarded.
        /// </summary>
        public override Int32 PrevPingResponse
        {
            get
            {
                return 1;
            }

            set
            {
                // do nothing on mac
            }
        }

        #endregion

        /// <summary>
        /// The help file and logger are ignored; only the title and resource reach the message box.
        /// </summary>
        public override IUIMsgBox CreateMsgBox(String pResource, String pHelpFile, String pTitle, ILogger pLogFile)
        {
            return new MsgBoxMac(pTitle, pResource);
        }
    }
}
