/*
 * Keeps a registry of named settings objects and persists them as one XML file of Record elements,
 * each keyed by its registration name. All registration must come before Load. Load first makes
 * sure the folder and a default file exist, then hands each stored Record to the settings object
 * registered under its key, leaving keys registered through RegisterLocalLast until all others are
 * done. Save rewrites the file through a temporary file and keeps the previous file as a backup,
 * which Load falls back to when reading fails. Records under migration keys are kept aside during
 * Load, so a consumer can claim each one once through TryProcessMigration.
 */
namespace Mirilix.Framework.Support.Preferences
{
    using Mirilix.Foundation.Core.Preferences;
    using Mirilix.PDF.Util;
    using SelleTro.Message;
    using SelleTro.Redline;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Preference Manager that works on Mac.
    /// </summary>
    public class PreferenceManager : IPreferenceManager
    {
        /// <summary>
        /// The built in suffix
        /// </summary>
        public const string BUILT_IN_SUFFIX = @"\_BuiltIn";


        /// <summary>
        /// Record keys whose XML CheckMigration sets aside during Load; filled in the static
        /// constructor.
        /// </summary>
        private static readonly string[] MIGRATION_KEYS;

        /// <summary>
        /// Maps a file name in the preferences folder to a byte length; MigrateDeleteOld deletes a
        /// file only when its size equals the listed length.
        /// </summary>
        private static readonly Dictionary<string, int> MIGRATION_FILE_HASH;

        /// <summary>
        /// Every locally registered settings object by key, including those added by
        /// RegisterLocalLast; Save writes exactly these entries.
        /// </summary>
        private Dictionary<string, IUserSettings> m_oPreferenceRegistryLocal = new Dictionary<string, IUserSettings>();

        /// <summary>
        /// Subset of the local registry whose records Load applies only after every other record
        /// has been handed out.
        /// </summary>
        private Dictionary<string, IUserSettings> m_oPreferenceRegistryLocalLast = new Dictionary<string, IUserSettings>();

        /// <summary>
        /// True only when CheckDeployment had to copy the bundled defaults because no preferences
        /// file existed.
        /// </summary>
        private bool m_bDeployed = false;

        private bool m_bSaveAfterLoad = false;

        /// <summary>
        /// Set at the start of Load, even if loading then fails; from then on Register throws.
        /// </summary>
        private bool m_bLoaded = false;

        /// <summary>
        /// Records captured during Load for migration keys, each held until TryProcessMigration
        /// claims it.
        /// </summary>
        private Dictionary<string, System.Xml.Linq.XElement> m_oMigrationNodes = new Dictionary<string, System.Xml.Linq.XElement>();

        public delegate void HandlerPreferenceManager(PreferenceManager pPreferenceManager);

        public static event HandlerPreferenceManager OnConstructed;

        public event PDF.HandlerDouble OnLoaded;

        public event PlatformCommon.HandlerStringUserSettingsRetBool OnRemoteRegister;

        static PreferenceManager()
        {
            PreferenceManager.MIGRATION_KEYS = new string[] { "PrintDialog" };

            var oPreferenceSpecification = Redline.Factory.GetPreferenceDescriptor();
            PreferenceCan.Touch(oPreferenceSpecification);

            PreferenceManager.MIGRATION_FILE_HASH = new Dictionary<string, int>();
            PreferenceManager.MIGRATION_FILE_HASH.Add("Basic.bpx", 6693);
            PreferenceManager.MIGRATION_FILE_HASH.Add("Design.bpx", 7400);
            PreferenceManager.MIGRATION_FILE_HASH.Add("Measure.bpx", 7728);
            PreferenceManager.MIGRATION_FILE_HASH.Add("Default.bpx", 7920);
            PreferenceManager.MIGRATION_FILE_HASH.Add("Legal.bpx", 7781);
            PreferenceManager.MIGRATION_FILE_HASH.Add("Power.bpx", 10798);
        }

        public PreferenceManager()
        {
            if (OnConstructed != null)
            {
                // Handlers of the static event see the instance before it subscribes to load
                // completion and before any registration.
                OnConstructed(this);
            }

            Redline oRedline = Redline.Core;
            oRedline.OnRedlineLoadComplete += new PDF.Handler(Core_OnRedlineLoadComplete);
        }

        public void SetSaveAfterLoad()
        {
            m_bSaveAfterLoad = true;
        }

        private void Core_OnRedlineLoadComplete()
        {
            // Save runs at most once per SetSaveAfterLoad call, because the flag is cleared in
            // finally; a later load-complete event does nothing unless the flag is set again.
            if (m_bSaveAfterLoad)
            {
                try
                {
                    Save();
                }
                finally
                {
                    m_bSaveAfterLoad = false;
                }
            }
        }

        public bool RegisterLocalLast(string pKey, IUserSettings pUserSettings)
        {
            // Registers locally first, so a duplicate key returns false here and the deferred list
            // is left unchanged.
            if (!Register(pKey, pUserSettings, true))
            {
                return false;
            }

            m_oPreferenceRegistryLocalLast[pKey] = pUserSettings;
            return true;
        }

        public bool Register(string pKey, IUserSettings pUserSettings, bool pLocal)
        {
            if (m_bLoaded)
            {
                // Load reads each record only once, so a later registration would never receive
                // its stored settings.
                throw new Exception("All registration must take place before loading!");
            }

            // With no remote handler attached, a non-local request falls back to local
            // registration.
            if (pLocal || OnRemoteRegister == null)
            {
                if (m_oPreferenceRegistryLocal.ContainsKey(pKey))
                {
                    // The first registration for a key wins; later ones are rejected without
                    // replacing it.
                    return false;
                }
                m_oPreferenceRegistryLocal.Add(pKey, pUserSettings);
            }
            else
            {
                // The remote handler decides the result and nothing is added to the local
                // registry, so Save does not write this key.
                return OnRemoteRegister(pKey, pUserSettings);
            }

            return true;
        }

        internal bool Deployed
        {
            get
            {
                return m_bDeployed;
            }
        }

        private void CheckDeployment()
        {
            try
            {
                var dPrefsFolder = Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);

                if (!Directory.Exists(dPrefsFolder))
                {
                    Directory.CreateDirectory(dPrefsFolder);
                }

                if (!File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                {
                    // With no preferences file present, the bundled default UserPreferences.xml is
                    // copied in as the starting file.
                    string bundleOriginal = Redline.Core.Container.BundleManager.PathForResource("Framework/Support/Preferences/UserPreferences", "xml");

                    File.Copy(bundleOriginal, PreferenceCan.PREFERENCE_LOCATION);

                    m_bDeployed = true;
                }
                else
                {
                    m_bDeployed = false;
                }

                PlatformCommon.Localization.LocalizationUtilities.DeployLocalizedFiles(PlatformCommon.Localization.LocalizationUtilities.LocalizedFileTypes.Stamps);
                // Runs whether or not defaults were just copied; any exception in these steps is
                // reported and swallowed, so Load still tries to read the file.
                MigrateDeleteOld(dPrefsFolder);
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx, "Error Deploying Defaults");
            }
        }

        private void MigrateDeleteOld(string pTargetDirectory)
        {
            try
            {
                foreach (var key in PreferenceManager.MIGRATION_FILE_HASH.Keys)
                {
                    var fullPath = Path.Combine(pTargetDirectory, key);
                    if (File.Exists(fullPath))
                    {
                        var oldFile = PreferenceManager.MIGRATION_FILE_HASH[key];
                        FileInfo oInfo = new FileInfo(fullPath);

                        // Any edit will cause these files to fail. Check just size at the moment.
                        // This is not critical to work.
                        var length = oInfo.Length;
                        // A listed file of exactly the listed byte length is deleted, while one
                        // that differs by even one byte stays; delete failures are ignored.
                        if (oldFile == length)
                        {
                            try
                            {
                                File.Delete(fullPath);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public void Load()
        {
            // Set before anything else, so registration is closed even when the read below throws
            // and recovery runs.
            m_bLoaded = true;

            try
            {
                CheckDeployment();

                XElement oRevuUserPrefs;
                XDocument oFormattedDocument = XDocument.Load(PreferenceCan.PREFERENCE_LOCATION);
                oRevuUserPrefs = oFormattedDocument.Element("RevuUserPreferences");
                if (oRevuUserPrefs == null)
                {
                    // A file without the expected root element is removed, leaving no file, so the
                    // next Load deploys the bundled defaults.
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    return;
                }

                XAttribute oVersion = oRevuUserPrefs.Attribute("Version");
                // Parsed with the shared number format, so the decimal separator does not depend
                // on the user locale; a missing Version attribute throws and enters the recovery
                // path.
                double dblVersion = double.Parse(oVersion.Value, PDFUtil.NFI);

                var records = oRevuUserPrefs.Elements("Record");
                if (records == null)
                {
                    return;
                }
                Dictionary<string, XElement> oLaterSet = new Dictionary<string, XElement>();
                foreach (var oRecord in records)
                {
                    var key = oRecord.Attribute("Key").Value;
                    // Migration capture happens for every record, whether or not its key is
                    // registered.
                    CheckMigration(key, oRecord);
                    if (m_oPreferenceRegistryLocalLast.ContainsKey(key))
                    {
                        // Deferred entries are skipped in this pass and applied in the loop below;
                        // records with no registered key are ignored and disappear at the next
                        // Save.
                        oLaterSet.Add(key, oRecord);
                    }
                    else if (m_oPreferenceRegistryLocal.ContainsKey(key))
                    {
                        try
                        {
                            // A failure in one settings object is reported and the remaining
                            // records still load.
                            m_oPreferenceRegistryLocal[key].LoadUserSettings(oRecord);
                        }
                        catch (Exception oEx)
                        {
                            PDFUtil.Report.Err(oEx, "Error loading user settings key: " + key);
                        }
                    }
                }

                foreach (string key in oLaterSet.Keys)
                {
                    // Unlike the first pass, a failure here is not caught per key and sends
                    // control to the recovery block.
                    m_oPreferenceRegistryLocalLast[key].LoadUserSettings(oLaterSet[key]);
                }

                if (OnLoaded != null)
                {
                    // Listeners get the version read from the file, which Save always writes as
                    // 2.0.
                    OnLoaded(dblVersion);
                }
            }
            catch (Exception oEx)
            {
                // For recovery, the damaged file is replaced by the backup, or by the bundle
                // defaults through CheckDeployment, and Load runs again if a file was removed or
                // restored.
                PDFUtil.Report.Err(oEx, "Error Loading User Preferences");
                try
                {
                    bool bRetry = false;
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                        bRetry = true;
                    }

                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                    {
                        // Moving rather than copying means the backup is used up. A second failure
                        // therefore ends with a defaults deployment, and a failure with no file
                        // left to remove or restore stops the recursion.
                        File.Move(PreferenceCan.PREFERENCE_LOCATION_BACKUP, PreferenceCan.PREFERENCE_LOCATION);
                        bRetry = true;
                    }

                    if (bRetry)
                    {
                        Load();
                    }
                }
                catch (Exception oEx2)
                {
                    PDFUtil.Report.Err(oEx2, "Inner Try/Catch recovering prefs");
                }
            }
        }

        private void CheckMigration(string pKey, XElement pNode)
        {
            foreach (var key in MIGRATION_KEYS)
            {
                if (key == pKey)
                {
                    // A later record with the same key replaces an earlier one.
                    m_oMigrationNodes[pKey] = pNode;
                }
            }
        }

        public bool TryProcessMigration(string pKey, out XElement pNode)
        {
            pNode = null;
            if (m_oMigrationNodes.TryGetValue(pKey, out pNode))
            {
                // We only need to use this information once.
                m_oMigrationNodes.Remove(pKey);
                // The record is removed when claimed, so a second call for the same key returns
                // false with a null node.
                return true;
            }

            return false;
        }

        public void Save()
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION));
                }

                try
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                        {
                            File.Delete(PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                        }
                        // Moving the current file to the backup name means that if the write below
                        // fails, no main file remains and Load restores the backup.
                        File.Move(PreferenceCan.PREFERENCE_LOCATION, PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                    }
                }
                catch { }

                // Output goes to a temporary file first, so a partly written document never sits
                // at the main location.
                FileStream oOutputFile = new FileStream(PreferenceCan.PREFERENCE_LOCATION_TEMP, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter oWriter = new XmlTextWriter(oOutputFile, Encoding.UTF8);
                oWriter.Formatting = Formatting.Indented;
                oWriter.Indentation = 2;

                oWriter.WriteStartDocument();
                oWriter.WriteStartElement("RevuUserPreferences");
                // The version is fixed here; Load passes it to OnLoaded listeners.
                oWriter.WriteAttributeString("Version", 2.0.ToString(PDFUtil.NFI));

                foreach (string sKey in m_oPreferenceRegistryLocal.Keys)
                {
                    oWriter.WriteStartElement("Record");
                    oWriter.WriteAttributeString("Key", sKey);

                    // Each settings object writes its own content inside its Record element; an
                    // exception here abandons the save and leaves the temporary file for the
                    // cleanup below.
                    m_oPreferenceRegistryLocal[sKey].SaveUserSettings(oWriter);

                    oWriter.WriteEndElement();
                }

                oWriter.WriteEndElement();
                oWriter.WriteEndDocument();

                oWriter.Close();

                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    }
                    // The main file is replaced only after the writer is closed and the document
                    // is complete.
                    File.Move(PreferenceCan.PREFERENCE_LOCATION_TEMP, PreferenceCan.PREFERENCE_LOCATION);
                }
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx, "Error Saving User Preferences");
            }

            try
            {
                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                {
                    // Removes a temporary file left behind when writing or the final move failed.
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION_TEMP);
                }
            }
            catch { }
        }
    }
}
