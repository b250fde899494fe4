/*
 * Implements the license serializer for macOS by routing storage calls to the keychain and
 * file-path helpers in KeyChainRegistration instead of a registry. SaveToRegistry writes under the
 * account held in SerializationPath, while ReadFromRegistry reads the account passed to it, and
 * both report status 0. SaveSerialNumber stores nothing.
 */
namespace ElriLio.Registration
{
    using System;

    // External Libraries
    using Foundation;
    using Security;

    // Internal Libraries
    using Mirilix.Core.Registration;
    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Core.Utilities;
    using Mirilix.PDF.Util;
    using SelleTro.IO;

    using AppKit;

    public class DataLicenseSerializerMac : IDataLicenseSerializer
    {
        #region Constructors and Destructors

        /// <summary>
        /// The Constructor for DataLicenseSerializerMac
        /// </summary>
        public DataLicenseSerializerMac()
        {
        }

        #endregion

        #region IDataLicenseSerializer Members

        public void Clear()
        {
            this.SerializationPath = String.Empty;
        }

        public void SaveSerialNumber(String pSN)
        {
            // do nothing as it is unused for now.
        }

        /// <summary>
        /// The keychain helper replaces any existing entry, so pCreateNewValue is always false and
        /// the return is 0 whatever the keychain reported.
        /// </summary>
        public Int32 SaveToRegistry(Byte[] bytes, out Boolean pCreateNewValue)
        {
            pCreateNewValue = false;
            KeyChainRegistration.SetKeychainEntry(bytes, this.SerializationPath);
            return 0;
        }

        public Byte[] ReadFromRegistry(String pRegKeyPath, out Int32 pStatus)
        {
            pStatus = 0;
            return KeyChainRegistration.GetKeychainEntry(pRegKeyPath);
        }

        /// <summary>
        /// Only product code 807 maps to a named file; any other code keeps "NO_FILE.KEY". The
        /// result is a path in the license folder, not a keychain lookup.
        /// </summary>
        public String GetFileNameFromReg(Int32 pProductCode)
        {
            String filename = "NO_FILE.KEY";

            switch (pProductCode)
            {
                case 807:
                    filename = "LicenseMac.Key";
                    break;
            }
            return KeyChainRegistration.GetLicensePathFromKeyChain(filename);
        }

        public Byte[] GetComputerId(String pKey, ref Int32 pStatus)
        {
            // pStatus is left untouched; the ID is looked up under a hashed account name.
            return KeyChainRegistration.GetComputerID(pKey);
        }

        public Boolean SetComputerId(String pKey, Byte[] bytes, ref Int32 pStatus)
        {
            KeyChainRegistration.SetComputerID(bytes, pKey);
            return true;
        }

        public String SerializationPath { get; set; }

        #endregion
    }
}
