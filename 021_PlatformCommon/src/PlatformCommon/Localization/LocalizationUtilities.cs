using System;
using SelleTro.Redline;
using System.IO;
using Mirilix.PDF.Util;
using System.Globalization;
using System.Threading;
using Foundation;
using SelleTro.Bundle;
using PlatformCommon.Stamp;

namespace PlatformCommon.Localization
{
    /// <summary>
    /// Resolves the UI language and deploys localized toolsets, profiles and stamps to user
    /// folders.
    /// </summary>
    public static class LocalizationUtilities
    {
        public const string DEFAULT_LANG_CODE = "en";

        public enum LocalizedFileTypes
        {
            Toolsets,
            Profiles,
            Stamps,
            HatchPatterns
        }

        public static IBundleManager BundleManager
        {
            get { return Mirilix.Framework.Redline.Core.Container.BundleManager; }
        }

        public static CultureInfo GetCurrentCultureInfo(string pCurrentLocale = null)
        {
            // An explicit locale skips the resolution against the preferred languages.
            string localeToUse = pCurrentLocale ?? ResolveCurrentLocale();

            CultureInfo currentCultureInfo = null;
            try
            {
                // An invalid culture name throws, so the code falls back to "en".
                currentCultureInfo = new CultureInfo(localeToUse);
            }
            catch //In cases where the locale will probably not yield a valid two letter code
            {
                PDFUtil.Report.Err("Unable to generate Culture Info object");
                currentCultureInfo = new CultureInfo(DEFAULT_LANG_CODE);
            }

            return currentCultureInfo;
        }

        public static void SetCurrentCultureInfo(CultureInfo pCultureInfo)
        {
            // Sets both the process default and the calling thread, because an already running
            // thread does not pick up the new default.
            CultureInfo.DefaultThreadCurrentUICulture = pCultureInfo;
            Thread.CurrentThread.CurrentUICulture = pCultureInfo;
        }

        public static string ResolveCurrentLocale(string[] pPreferredLanguages = null, bool pCheckIfSupported = false)
        {
            if (pPreferredLanguages == null)
            {
                pPreferredLanguages = NSLocale.PreferredLanguages;
            }

            string currentCultureCode = DEFAULT_LANG_CODE;
            if (pPreferredLanguages.Length > 0)
            {
                // Only the first preferred language is used, cut to two letters. For example,
                // "pt-BR" gives "pt". A string shorter than two characters would throw.
                currentCultureCode = pPreferredLanguages[0].Substring(0, 2);
            }

            //Resolve odd cases
            switch (currentCultureCode)
            {
                // Norwegian Bokmål and Nynorsk both map to the "no" resource folder.
                case "nb":
                case "nn":
                    currentCultureCode = "no"; //Revu and Luca localization for Norwegian is written as "no"
                    break;
            }

            if (pCheckIfSupported)
            {
                bool isSupported = IsLocaleSupportedByRevu(currentCultureCode);

                if (!isSupported)
                    currentCultureCode = DEFAULT_LANG_CODE;
            }
            return currentCultureCode;
        }

        public static bool IsLocaleSupportedByRevu(string pTwoLetterLocaleCode)
        {            
            string branchResourcePath = BundleManager.ResourcePath;
            string lprojFormat = "{0}.lproj";
                        
            // A language counts as supported when the bundle has a "<code>.lproj" folder for it.
            return Directory.Exists(Path.Combine(branchResourcePath, String.Format(lprojFormat, pTwoLetterLocaleCode)));
        }
        
        public static string GetLocalizedBundleResourcePath(string pFileName, string pExtension, string pSubPath)
        {
            string name = Path.GetFileNameWithoutExtension(pFileName);
            string currentLocalizationCode = ResolveCurrentLocale();
            string localizedResourcePath = BundleManager.PathForResource(name, pExtension, pSubPath, currentLocalizationCode);
            string mainbundleResourcePath = BundleManager.PathForResource(name, pExtension, pSubPath); 

            // Uses the localized copy when present, otherwise the unlocalized bundle resource.
            return localizedResourcePath ?? mainbundleResourcePath;
        }

        /// <summary>
        /// Copy localized toolsets or profile files to the user's directory.
        /// </summary>
        /// <returns>A value indicating whether the deployment was successful.</returns>
        /// <param name="pfileType">The type of file being deployed. Note that the deployment behavior differs depending on the file type.</param>
        public static bool DeployLocalizedFiles(LocalizedFileTypes pfileType)
        {
            string subpath = string.Empty;
            string extension = string.Empty;
            bool success = false;

            switch (pfileType)
            {
                case LocalizedFileTypes.Profiles:
                    subpath = BundleManager.ProfileResourceSubpath;
                    extension = "bpx"; 
                    break;
                case LocalizedFileTypes.Toolsets:
                    subpath = BundleManager.ToolsetResourceSubpath;
                    extension = "btx";
                    break;
                case LocalizedFileTypes.Stamps:
                    subpath = BundleManager.StampResourceSubpath;
                    extension = "pdf";
                    break;
            }

            // This only logs a warning. Deployment continues with an empty subpath or extension.
            if (String.IsNullOrEmpty(subpath) || String.IsNullOrEmpty(extension))
            {
                PDFUtil.Report.Warn(String.Format("Error resolving localized file sub-path for files with extension {0}", extension));
            }

            string destinationPath = pfileType == LocalizedFileTypes.Stamps ? StampUtil.GetDefaultStampFolder() : PreferenceCan.PREFERENCE_LOCATION_PATH;
            // If enough files of this type already exist, nothing is copied and the call reports
            // success.
            if (IsAlreadyDeployed(pfileType, destinationPath, extension))
            {
                return true;
            }
            
            switch (pfileType)
            {
                case LocalizedFileTypes.Profiles:
                case LocalizedFileTypes.Toolsets:
                    success = DeployWithEnglishAsMasterList(destinationPath, extension, subpath);
                    break;
                
                case LocalizedFileTypes.Stamps:
                    success = DeployWithNoMasterList(destinationPath, extension, subpath);
                    break;
            }
            return success;
        }

        /// <summary>
        /// Does not use a master list of resources to determine which files to copy to the destination path. Instead,
        /// always just deploys the localized files if they exist under the destination path. This method is used specifically
        /// for stamps, which can be deployed iteratively.
        /// </summary>
        /// <returns><c>true</c>, if with no master list was deployed, <c>false</c> otherwise.</returns>
        /// <param name="pDestinationDir">P destination dir.</param>
        /// <param name="pExtension">P extension.</param>
        /// <param name="pSubpath">P subpath.</param>
        static bool DeployWithNoMasterList(string pDestinationDir, string pExtension, string pSubpath)
        {
            bool success = false;
            if (!Directory.Exists(pDestinationDir))
            {
                Directory.CreateDirectory(pDestinationDir);
            }

            //if we decided to support more than one locale in the future this check should not be done.
            string localeToUse = ResolveCurrentLocale(null, pCheckIfSupported: true);
            string[] localizedResources = BundleManager.PathsForResources(pExtension, pSubpath, localeToUse);
            foreach (string localizedResource in localizedResources)
            {
                string fileName = Path.GetFileName(localizedResource);
                string destinationPath = Path.Combine(pDestinationDir, fileName);
                // Overwrite is off, so an existing file with the same name makes File.Copy throw
                // out of this method.
                File.Copy(localizedResource, destinationPath);
                // Success means at least one file was copied. No resources means false.
                success |= File.Exists(destinationPath);
            }
            return success;
        }

        /// <summary>
        /// Uses English resources as a master list of resources to determine which files should be copied to the destination path.
        /// </summary>
        /// <returns><c>true</c>, if with english as master list was deployed, <c>false</c> otherwise.</returns>
        /// <param name="pDestinationDir">P destination dir.</param>
        /// <param name="pExtension">P extension.</param>
        /// <param name="pSubpath">P subpath.</param>
        static bool DeployWithEnglishAsMasterList(string pDestinationDir, string pExtension, string pSubpath)
        {
            bool success = true;

            // At this point we just have to assume that we have all english content
            string[] englishResources = BundleManager.PathsForResources(pExtension, pSubpath, DEFAULT_LANG_CODE);
            // English lists which files must exist. Each one is then copied in the localized
            // version where available.
            if (englishResources.Length == 0)
            {
                throw new Exception("Error retrieving english resource files");
            }

            // Creates the preferences folder, which is the same as the destination for profiles
            // and toolsets.
            if (!Directory.Exists(PreferenceCan.PREFERENCE_LOCATION_PATH))
            {
                Directory.CreateDirectory(PreferenceCan.PREFERENCE_LOCATION_PATH);
            }

            foreach (string path in englishResources)
            {
                string fileName = Path.GetFileName(path);
                string destinationPath = Path.Combine(pDestinationDir, fileName);
                if (!CopyLocalizedBundleResource(fileName, pExtension, pSubpath, destinationPath))
                {
                    success = false;
                }
            }
            return success;
        }

        static bool CopyLocalizedBundleResource(string pName, string pExtension, string pSubPath, string pDestinationPath)
        {
            string path = GetLocalizedBundleResourcePath(pName, pExtension, pSubPath);

            bool success = false;
            try
            {
                // Existing user files are never overwritten. A file that already exists still
                // counts as success.
                if (!File.Exists(pDestinationPath))
                {
                    File.Copy(path, pDestinationPath, false);
                }

                success |= File.Exists(pDestinationPath);
            }
            catch (IOException)
            {
                // Ignore overwritten files
            }

            return success;
        }

        static bool IsAlreadyDeployed(LocalizedFileTypes pFileType, string pDestinationDir, string pExtension)
        {
            int numFilesRequired = 0;

            switch (pFileType)
            {
                case LocalizedFileTypes.Profiles:
                case LocalizedFileTypes.Stamps:
                    numFilesRequired = 0;
                    break;

                    // We should always have at least one toolset deployed ("All Tools"), so we take +1
                case LocalizedFileTypes.Toolsets:
                    // More than one toolset file is needed, because one is expected even before
                    // deployment. Other types need at least one file.
                    numFilesRequired = 1;
                    break;
            }

            return Directory.Exists(pDestinationDir) && Directory.GetFiles(pDestinationDir, String.Format("*.{0}", pExtension)).Length > numFilesRequired;
        }
    }
}
