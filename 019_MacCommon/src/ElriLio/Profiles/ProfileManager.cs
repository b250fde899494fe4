/*
 * Keeps a folder of .bpx profile files and moves user settings between the active profile file and
 * objects registered under string keys. Components register through Register, either directly or
 * through the preference manager's remote-register event. Save writes one Record element per key
 * under a RevuProfile root, and Load hands each Record back to the object registered under its
 * key. The manager is itself registered with the preference manager, so LoadUserSettings picks and
 * loads the active profile, and SaveUserSettings saves it and records which one is active.
 * Profiles is rebuilt from the folder's .bpx files on each load and save.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;

using SelleTro.Redline;
using SelleTro;
using Mirilix.Framework;
using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.Preferences;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Util;

using Mac.Common.Application;
using Mac.Common.Util;

using PlatformCommon.Localization;

namespace ElriLio.Profiles
{
    public partial class ProfileManager : IProfileManager, IUserSettings
    {
        #region Constants
        // Section names
        private const string KEY_PROFILE_PATH = "Path";
        private const string KEY_ACTIVE_PROFILE = "Active";
        private const string KEY_FULLSCREEN = "FullScreen";

        /// <summary>
        /// Root element name that Save writes, Load requires and ProfileItem reads the display name
        /// from.
        /// </summary>
        internal const string PROFILE_HEADER = "RevuProfile";
        /// <summary>
        /// Written as the Version attribute on save; a preferences load only triggers a profile
        /// load when its version equals this value.
        /// </summary>
        private const double PROFILE_VERSION_VALUE = 1.0;

        internal const string KEY_PROFILE_NAME = "Name";

        private const string PROFILES_RESOURCES_SUBFOLDER = "Profiles";

        #endregion

        #region Private Members
        /// <summary>
        /// Profile folder; when null, the CurrentProfile getters fill it with the preference
        /// location.
        /// </summary>
        private string m_sProfilePath;

        /// <summary>
        /// Null means no profile chosen yet; CurrentProfile then creates a default item.
        /// </summary>
        private IProfileItem m_oActiveProfileItem;
        private List<IProfileItem> m_oProfiles;

        /// <summary>
        /// Settings objects by key; keys are unique because Register refuses duplicates.
        /// </summary>
        private Dictionary<string, IUserSettings> m_oPreferenceRegistryRemote;

        bool m_bIsWelcome = false;
        UILookEnum m_eCachedWelcomeUILook = UILookEnum.Dark;

        private bool m_bFullScreen;
        #endregion

        /// <summary>
        /// Runs once, before the type's first use; a deployment failure is reported but not
        /// rethrown, so the manager can still be constructed.
        /// </summary>
        static ProfileManager()
        {
            try
            {
                LocalizationUtilities.DeployLocalizedFiles(LocalizationUtilities.LocalizedFileTypes.Profiles);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.ErrorDeplpyingProfiles);
            }
        }

        public ProfileManager(IPreferenceManager pPreferenceManager)
        {
            m_oActiveProfileItem = null;

            m_oProfiles = new List<IProfileItem>();
            m_oPreferenceRegistryRemote = new Dictionary<string, IUserSettings>();

            pPreferenceManager.RegisterLocalLast("ProfileManager", this);

            pPreferenceManager.OnLoaded += PreferenceManager_OnLoaded;
            pPreferenceManager.OnRemoteRegister += PreferenceManager_OnRemoteRegister;
        }

        private bool PreferenceManager_OnRemoteRegister(string pKey, IUserSettings pUserSettings)
        {
            return Register(pKey, pUserSettings);
        }

        private void PreferenceManager_OnLoaded(double pVersion)
        {
            // Exact comparison: only a preference version of exactly 1.0 loads the profile.
            if (pVersion == PROFILE_VERSION_VALUE)
            {
                Load();
            }
        }

        #region Accessors
        public List<IProfileItem> Profiles { get { return m_oProfiles; } }

        public IProfileItem ActiveProfile
        {
            get { return m_oActiveProfileItem; }
            // Passes no force flag, so assigning the profile that is already active does nothing.
            set { SetActiveProfile(value, false); }
        }

        public string ProfilePath
        {
            get { return m_sProfilePath; }
            // Setting the folder rebuilds Profiles at once; Directory.GetFiles throws if the
            // folder does not exist.
            set
            {
                m_sProfilePath = value;
                LoadProfileList();
            }
        }

        /// <summary>
        /// Reading this fills the folder and the active item when they are null, so it changes
        /// state. Example: a WebTakeoffs application with nothing set resolves to "&lt;preference
        /// folder&gt;/Simple.bpx", any other application type to "Default.bpx".
        /// </summary>
        private string CurrentProfile
        {
            get
            {
                if (m_sProfilePath == null)
                {
                    m_sProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
                }

                if (m_oActiveProfileItem == null)
                {
                    string activeProfile = AApplicationMac.Core.ApplicationType == ApplicationType.WebTakeoffs ? "Simple" : "Default";
                    m_oActiveProfileItem = new ProfileItem(m_sProfilePath, activeProfile);
                }

                return Path.Combine(m_sProfilePath, m_oActiveProfileItem.ProfileName + ".bpx");
            }
        }

        /// <summary>
        /// Fills the same state lazily, but always falls back to a profile named "Default".
        /// </summary>
        private string CurrentProfileDisplayName
        {
            get
            {
                if (m_sProfilePath == null)
                {
                    m_sProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
                }

                if (m_oActiveProfileItem == null)
                {
                    m_oActiveProfileItem = new ProfileItem(m_sProfilePath, "Default");
                }

                return m_oActiveProfileItem.DisplayName;
            }
        }
        #endregion

        #region Methods

        internal void SetActiveProfile(IProfileItem pProfile, bool pForceBuild)
        {
            if (m_oActiveProfileItem == pProfile && !pForceBuild)
            {
                return;
            }
            // ProfileItem does not override Equals, so only an instance taken from the current
            // Profiles list is accepted, and Load replaces that list with new instances each time.
            if (m_oProfiles.Contains(pProfile))
            {
                m_oActiveProfileItem = pProfile;
                Load();
            }
        }

        /// <summary>
        /// The active profile's file is gone: the first profile found in the profile folder becomes
        /// active and is loaded. With no profile file at all, the current settings stay as they are.
        /// </summary>
        private void ForceSelectProfile()
        {
            if (m_oProfiles == null || m_oProfiles.Count == 0)
            {
                return;
            }
            // Forcing the build makes the first profile load even if it is already the active
            // item.
            SetActiveProfile(m_oProfiles[0], true);
        }

        internal void LoadProfileList()
        {
            m_oProfiles = LoadProfileList(m_sProfilePath);
        }

        /// <summary>
        /// Lists only .bpx files directly in the folder; each new item opens its file to read the
        /// display name.
        /// </summary>
        internal static List<IProfileItem> LoadProfileList(string pProfileLocation)
        {
            string[] profiles = Directory.GetFiles(pProfileLocation, "*.bpx");

            List<IProfileItem> items = new List<IProfileItem>();

            foreach (string path in profiles)
            {
                items.Add(new ProfileItem(pProfileLocation, path));
            }

            return items;
        }

        public void Load()
        {
            Load(true);
        }

        /// <summary>
        /// pRestoreBackup is false for the retry after a backup restore, so that retry restores
        /// nothing again.
        /// </summary>
        private void Load(bool pRestoreBackup)
        {
            // Read before the list is rebuilt so a default active profile is already set up if
            // none was chosen.
            string fileToOpen = CurrentProfile;
            LoadProfileList();

            try
            {
                if (!File.Exists(fileToOpen))
                {
                    ForceSelectProfile();
                    return;
                }

                XDocument loadFrom = XDocument.Load(fileToOpen);

                XElement revuProfile = loadFrom.Element(PROFILE_HEADER);
                // A file whose root is not RevuProfile is deleted and no settings are loaded; a
                // file that is not valid XML throws instead and goes to the backup path below.
                if (null == revuProfile)
                {
                    File.Delete(fileToOpen);
                    return;
                }

                XAttribute profileVersion = revuProfile.Attribute("Version");

                // A missing Version attribute or a non-number throws here, which also sends
                // loading to the backup path.
                double dProfileVersion = double.Parse(profileVersion.Value, PDFUtil.NFI);

                IEnumerable<XElement> records = revuProfile.Elements("Record");
                if (null == records)
                {
                    return;
                }
                foreach (XElement currentRecord in records)
                {
                    String sKey = currentRecord.Attribute("Key").Value;
                    // Records with unregistered keys are skipped, so an object must be registered
                    // before Load for its settings to apply; one object's failure is reported and
                    // the remaining records still load.
                    if (m_oPreferenceRegistryRemote.ContainsKey(sKey))
                    {
                        try
                        {
                            m_oPreferenceRegistryRemote[sKey].LoadUserSettings(currentRecord);
                        }
                        catch (Exception exc)
                        {
                            PDFUtil.Report.Err(exc, "Error loading user settings key: " + sKey);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc, Resources.ErrorLoadingProfile + " " + fileToOpen);

                try
                {
                    // On any load error, the .bak copy replaces the profile and loading is
                    // retried once. The retry is skipped when no backup exists or the copy fails.
                    string backup = Path.ChangeExtension(fileToOpen, ".bak");

                    if (pRestoreBackup && File.Exists(backup))
                    {
                        File.Delete(fileToOpen);
                        File.Copy(backup, fileToOpen);

                        Load(false);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns false for a key already registered; the first registration under a key is kept.
        /// </summary>
        internal bool Register(String pKey, IUserSettings pUserSettings)
        {
            if (m_oPreferenceRegistryRemote.ContainsKey(pKey))
            {
                return false;
            }
            m_oPreferenceRegistryRemote.Add(pKey, pUserSettings);
            return true;
        }

        public bool Save(bool pCreateIfDeleted)
        {
            string fileNameToSaveTo = CurrentProfile;
            string profileNameToSaveTo = CurrentProfileDisplayName;

            // Afterwards the list is rebuilt so a newly created profile file appears in Profiles.
            bool result = Save(fileNameToSaveTo, profileNameToSaveTo, pCreateIfDeleted);

            //Update list of available Profiles
            LoadProfileList();

            return result;
        }

        public bool Save(string pFileName, string pName, bool pCreateIfDeleted)
        {
            FileStream tmpFileStream = null;

            try
            {
                string directoryPath = Path.GetDirectoryName(pFileName);

                if (!Directory.Exists(Path.GetDirectoryName(directoryPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(directoryPath));
                }

                // An existing file that the access check reports as unreachable, not accessible or
                // locked is left alone and the save reports false.
                if (File.Exists(pFileName))
                {
                    switch (BBFileAccess.GetFileAccess(pFileName))
                    {
                        case BBFileAccessEnum.DriveNotReady:
                        case BBFileAccessEnum.NoAccess:
                        case BBFileAccessEnum.NoSuchDrive:
                        case BBFileAccessEnum.SharingViolation:
                            return false;
                    }
                }
                else if (!pCreateIfDeleted)
                {
                    return false;
                }

                string tempDir = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Temp");
                if (!Directory.Exists(tempDir))
                    Directory.CreateDirectory(tempDir);

                // The document is written to a temporary file of the same name and only then
                // copied over the profile, so a failure while writing leaves the existing profile
                // unchanged.
                tempDir = Path.Combine(tempDir, Path.GetFileName(pFileName));

                tmpFileStream = new FileStream(tempDir, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter fileToSaveTo = new XmlTextWriter(tmpFileStream, Encoding.UTF8);
                fileToSaveTo.Formatting = Formatting.Indented;
                fileToSaveTo.Indentation = 2;

                fileToSaveTo.WriteStartDocument();

                fileToSaveTo.WriteStartElement(PROFILE_HEADER);

                // Written with PDFUtil.NFI, the same number format Load parses the version with.
                fileToSaveTo.WriteAttributeString("Version", PROFILE_VERSION_VALUE.ToString(PDFUtil.NFI));
               
                foreach (string sKey in m_oPreferenceRegistryRemote.Keys)
                {
                    fileToSaveTo.WriteStartElement("Record");
                    fileToSaveTo.WriteAttributeString("Key", sKey);
                    // Each settings object writes its own content inside its Record element.
                    m_oPreferenceRegistryRemote[sKey].SaveUserSettings(fileToSaveTo);
                    fileToSaveTo.WriteEndElement();
                }

                fileToSaveTo.WriteEndElement();
                fileToSaveTo.WriteEndDocument();

                // Closing the writer flushes the document to the temporary file before it is
                // copied.
                fileToSaveTo.Close();

                File.Copy(tempDir, pFileName, true);
                try
                {
                    File.Delete(tempDir);
                }
                catch
                {
                    //Leave it. it's temp, it'll get cleaned up later.
                }

                return true;
            }
            catch (Exception exc)
            {
                PDFUtil.Report.Err(exc, Resources.ErrorSavingUserPreference + " " + pFileName);

                try
                {
                    if (tmpFileStream != null)
                    {
                        tmpFileStream.Close();
                    }
                }
                catch { }

                return false;
            }
        }

        #endregion

        #region interface IUserSettings
        /// <summary>
        /// The profile folder is always reset to the preference location. A missing Active element
        /// leaves no active item, so CurrentProfile falls back to the default profile; a missing
        /// FullScreen element means false, while a value other than "True" or "False" makes
        /// bool.Parse throw.
        /// </summary>
        public void LoadUserSettings(XElement pXmlNode)
        {
            XElement profilePath = pXmlNode.Element(KEY_PROFILE_PATH);
            m_sProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
            XElement activePath = pXmlNode.Element(KEY_ACTIVE_PROFILE);
            string activeProfile = activePath != null ? activePath.Value : null;
            XElement fullScreen = pXmlNode.Element(KEY_FULLSCREEN);
            m_bFullScreen = fullScreen != null ? bool.Parse(fullScreen.Value) : false;

            if (activeProfile == null)
            {
                m_oActiveProfileItem = null;
            }
            else
            {
                m_oActiveProfileItem = new ProfileItem(m_sProfilePath, activeProfile);
            }
            Load();
        }

        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            //Save outself FIRST (if needed)
            if (CommonUtilities.ComparePaths(m_sProfilePath, PreferenceCan.PREFERENCE_LOCATION_PATH))
            {
                // Passing true recreates the profile file if it was deleted.
                Save(true);
            }

            //save active profile
            string currentProfile = CurrentProfile;
            // Path and Active are written only when the profile file exists; otherwise the next
            // LoadUserSettings finds no Active element and uses the default profile.
            if (File.Exists(currentProfile))
            {

                pXmlTextWriter.WriteElementString(KEY_PROFILE_PATH, m_sProfilePath);
                pXmlTextWriter.WriteElementString(KEY_ACTIVE_PROFILE, m_oActiveProfileItem.ProfileName);
            }

            // FullScreen is written only when true, as "True", which bool.Parse reads back; its
            // absence reads as false.
            if (m_bFullScreen)
            {
                pXmlTextWriter.WriteElementString(KEY_FULLSCREEN, true.ToString());
            }
        }
        #endregion
    }
}
