/*
 * Stores license data in the user's keychain as generic passwords whose service is the bundle
 * identifier, and prepares a per-app folder of license key files. Init copies the bundled key
 * files into that folder so the paths GetLicensePathFromKeyChain builds point at existing files.
 * SetKeychainEntry deletes any entry with the same account before adding. Computer IDs use the
 * SHA-1 hex of "ID" plus the key as their account. Keychain failures are logged through
 * PDFUtil.Report rather than thrown.
 */
namespace ElriLio.Registration
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    using Mirilix.PDF.Util;
    using SelleTro.IO;

    using Foundation;
    using Security;

    public static class KeyChainRegistration
    {
        public static readonly String KEYCHAIN_SERVICE_NAME = NSBundle.MainBundle.BundleIdentifier;
        public const String KEYCHAIN_ACCOUNT_NAME = "File";
        public const String KEYCHAIN_PATH_NAME = "Path";
        public const String KEYCHAIN_ID_NAME = "ID";
        public static readonly String APP_VER = "1";


        /// <summary>
        /// Destination under Library/Preferences, in a dot-prefixed folder, then the bundle
        /// identifier and APP_VER.
        /// </summary>
        public static String LICENSE_FILE_DESTINATION_DIR = IOUtilities.LibraryPath + "/Preferences/.mirilix/" + NSBundle.MainBundle.BundleIdentifier + "/" + APP_VER;
        public static String LICENSE_FILE_SOURCE_DIR = Path.Combine(NSBundle.MainBundle.BundlePath, "Contents", "Resources", "AppResources");
        #region public methods
        // call when the app starts up.
        public static void Init(String[] pKeyFiles)
        {
            if (!Directory.Exists(LICENSE_FILE_DESTINATION_DIR))
            {
                Directory.CreateDirectory(LICENSE_FILE_DESTINATION_DIR);
            }

            foreach (String file in pKeyFiles)
            {
                // Overwrites existing copies, so each call refreshes the files from the app
                // bundle; a missing source file throws.
                File.Copy(Path.Combine(LICENSE_FILE_SOURCE_DIR, file), Path.Combine(LICENSE_FILE_DESTINATION_DIR, file), true);
            }
        }
        public static String GetLicensePathFromKeyChain(String pKeyFile)
        {
            return Path.Combine(LICENSE_FILE_DESTINATION_DIR, pKeyFile);
        }
        public static void SetComputerID(Byte[] pBytes, String pKey)
        {
            // Unlike SetKeychainEntry, this does not remove an existing entry first.
            SecKeyChain.AddGenericPassword(KEYCHAIN_SERVICE_NAME, GetSHA1(KEYCHAIN_ID_NAME + pKey), pBytes);
        }

        public static Byte[] GetComputerID(String pKey)
        {
            Byte[] key;
            SecKeyChain.FindGenericPassword(KEYCHAIN_SERVICE_NAME, GetSHA1(KEYCHAIN_ID_NAME + pKey), out key);
            return key;
        }

        public static Byte[] GetKeychainEntry(String pKey)
        {
            Byte[] key;
            SecStatusCode status = SecKeyChain.FindGenericPassword(KEYCHAIN_SERVICE_NAME, pKey, out key);

            // On failure the status is logged and key is returned as the keychain call left it.
            if (status != SecStatusCode.Success)
            {
                PDFUtil.Report.Err(String.Format("Failed to get keychain entry. Result: {0}", status));
            }

            return key;
        }
        
        public static void SetKeychainEntry(Byte[] pValue, String pKey)
        {
            // Clears any entry for the same service and account so the add below does not meet an
            // existing item.
            RemoveExistingKeychainEntry(pKey);

            SecStatusCode status = SecKeyChain.AddGenericPassword(KEYCHAIN_SERVICE_NAME, pKey, pValue);

            if (status != SecStatusCode.Success)
            {
                PDFUtil.Report.Err(String.Format("Failed to add keychain entry. Result: {0}", status));
            }
        }

        /// <summary>
        /// Deletes the service and account pair only when the query finds it; a failed delete is
        /// logged.
        /// </summary>
        static void RemoveExistingKeychainEntry(String pKey)
        {
            SecRecord searchRecord = new SecRecord (SecKind.GenericPassword);
            searchRecord.Service = KEYCHAIN_SERVICE_NAME;
            searchRecord.Account = pKey;

            SecStatusCode resultCode;
            SecRecord foundRecord = SecKeyChain.QueryAsRecord(searchRecord, out resultCode);

            if (resultCode == SecStatusCode.Success && foundRecord != null)
            {
                SecStatusCode removeCode = SecKeyChain.Remove(searchRecord);
                if (removeCode != SecStatusCode.Success)
                {
                    PDFUtil.Report.Err(String.Format("Failed to remove keychain entry. Result: {0}", removeCode));
                }
            }
        }
        

        /// <summary>
        /// Returns 40 uppercase hex characters: BitConverter gives pairs such as "3A-F0-…", and the
        /// dashes are removed.
        /// </summary>
        public static String GetSHA1(String pRevision)
        {
            Byte[] bytes = PDFUtil.StrToByte(pRevision);

            SHA1 sha1 = new SHA1CryptoServiceProvider();
            Byte[] hash = sha1.ComputeHash(bytes);

            string hashStr = BitConverter.ToString(hash);
            return hashStr.Replace("-", String.Empty);
        }

        #endregion
    }
}
