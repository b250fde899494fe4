/*
 * Reads a few general UI preferences from XML files into static cached fields. Touch stores an
 * IPreferenceDescriptor and runs Setup, which, on its first call only, builds the preference file
 * paths, resets the cached values to their defaults and calls Load. Load prefers the per-user file
 * and applies a deployment file over it when that file is newer than the recorded timestamp; with
 * no user file, it reads the deployment file alone. Until Touch has run, the properties return the
 * field defaults of 0 and false, not the DEFAULT_ constants.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;

namespace SelleTro.Redline
{
    public static class PreferenceCan
    {
        /// <summary>
        /// A fixed en-US number format for parsing version and brightness numbers, so a decimal
        /// such as "2.0" parses the same way under any user culture.
        /// </summary>
        public static NumberFormatInfo NFI;

        public const string PREFERENCE_LOCATION_SUFFIX = "UserPreferences.xml";
        /// <summary>
        /// This and the other non-const location fields stay null until Setup fills them.
        /// PREFERENCE_LOCATION_PATH also serves as the flag showing that Setup has already run.
        /// </summary>
        public static string PREFERENCE_LOCATION;

        private const string PREFERENCE_LOCATION_BACKUP_SUFFIX = "UserPreferences.backup";
        public static string PREFERENCE_LOCATION_BACKUP;

        private const string PREFERENCE_LOCATION_TEMP_SUFFIX = "UserPreferences.tmp";
        public static string PREFERENCE_LOCATION_TEMP;

        public const string PREFERENCE_LOCATION_PATH_SUFFIX = "/Mirilix Software/Redline/";
        public static string PREFERENCE_LOCATION_PATH;

        public const string PREFERENCE_VERSION = "Version";
        public const double PREFERENCE_VERSION_VALUE = 2.0;
        public const string PREFERENCE_HEADER = "RevuUserPreferences";
        public const string PREFERENCE_RECORD = "Record";
        public const string PREFERENCE_KEY = "Key";

        private const string COMMON_FILES_SUFFIX = "/Mirilix Software/Revu/";
        /// <summary>
        /// Built in Setup from the CommonProgramFiles folder plus COMMON_FILES_SUFFIX.
        /// </summary>
        public static string COMMON_FILES_LOCATION;

        public const string REVU_PREFERENCES_FILENAME = "RevuPreferences.xml";
        public const string REVU_PREFERENCES_FOLDER = "/Mirilix Software/Redline/";

        public const string EXPORT_KEY_HEADER = "RevuPreferenceDictionary";
        public const string EXPORT_KEY_VERSION = "Version";
        public const double EXPORT_VERSION = 1.0;

        // General Preferences
        private const string KEY_PREFERENCES_DICTIONARY = "PreferencesDictionary";
        public const string KEY_GENERAL                 = "General";
        public const string KEY_DEPLOY_TIMESTAMP        = "DeployTimeStamp";
        public const string KEY_UI_BRIGHTNESS           = "UIBrightness";
        public const float  DEFAULT_UI_BRIGHTNESS       = 0f;
        public const string KEY_UI_CLASSICMODE          = "UIClassicMode";
        public const bool   DEFAULT_UI_CLASSICMODE      = false;
        public const string KEY_SHOW_SPLASH_SCREEN      = "ShowSplashScreen";
        public const bool   DEFAULT_SHOW_SPLASH_SCREEN  = true;
        public const string KEY_MULTI_REVU              = "MultiRevu";
        public const bool   DEFAULT_MULTI_REVU          = true;

        #region Cached Preferences
        /// <summary>
        /// Cached values behind the public properties. Setup sets them to the DEFAULT_ constants
        /// before Load, so any setting missing from the files keeps its default.
        /// </summary>
        private static float s_fUIBrightness;
        private static bool s_bUIClassicMode;
        private static bool s_bShowSplashScreen;
        private static bool s_bMultiRevu;
        #endregion

        /// <summary>
        /// Supplies the base folder for the per-user preference file. Touch sets it, and it must be
        /// non-null before Setup reads it.
        /// </summary>
        private static IPreferenceDescriptor s_oDescriptor;

        static PreferenceCan()
        {
            NFI = new CultureInfo("en-US", false).NumberFormat;
        }

        private static void Setup()
        {
            // Only the first call does any work. A later Touch with a different descriptor stores
            // that descriptor but does not rebuild the paths or reload.
            if (PREFERENCE_LOCATION_PATH == null)
            {
                string sApplicationData = s_oDescriptor.PreferenceLocation;

                PREFERENCE_LOCATION_PATH = sApplicationData + PREFERENCE_LOCATION_PATH_SUFFIX;

                PREFERENCE_LOCATION =
                    PREFERENCE_LOCATION_PATH + PREFERENCE_LOCATION_SUFFIX;

                PREFERENCE_LOCATION_BACKUP =
                    PREFERENCE_LOCATION_PATH + PREFERENCE_LOCATION_BACKUP_SUFFIX;

                PREFERENCE_LOCATION_TEMP =
                    PREFERENCE_LOCATION_PATH + PREFERENCE_LOCATION_TEMP_SUFFIX;

                string sCommonApplicationData =
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);

                COMMON_FILES_LOCATION = sCommonApplicationData + COMMON_FILES_SUFFIX;

                s_fUIBrightness = DEFAULT_UI_BRIGHTNESS;
                s_bUIClassicMode = DEFAULT_UI_CLASSICMODE;
                s_bShowSplashScreen = DEFAULT_SHOW_SPLASH_SCREEN;
                s_bMultiRevu = DEFAULT_MULTI_REVU;

                Load();
            }
        }

        /// <summary>
        /// There are currently competing Preference systems and this allows us to link a command line program to just use the Preferences without initializing Revu.
        /// </summary>
        /// <param name="pDescriptor"></param>
        public static void Touch(IPreferenceDescriptor pDescriptor)
        {
            s_oDescriptor = pDescriptor;
            Setup();
        }

        #region Brightness
        /// <summary>
        /// Setters only change the cached field; nothing in this class writes preferences back to a
        /// file.
        /// </summary>
        public static float UIBrightness
        {
            get { return s_fUIBrightness; }
            set { s_fUIBrightness = value; }
        }
        #endregion

        #region UI Classic Mode
        public static bool UIClassicMode
        {
            get { return s_bUIClassicMode; }
            set { s_bUIClassicMode = value; }
        }
        #endregion

        #region Show Splash Screen
        public static bool ShowSplashScreen
        {
            get { return s_bShowSplashScreen; }
            set { s_bShowSplashScreen = value; }
        }
        #endregion

        #region Multi Revu
        public static bool MultiRevu
        {
            get { return s_bMultiRevu; }
            set { s_bMultiRevu = value; }
        }
        #endregion

        /// <summary>
        /// The empty catch swallows any exception, such as a missing Version attribute or a value
        /// that won't parse. Values applied before the failure stay, and the rest keep their
        /// defaults.
        /// </summary>
        private static void Load()
        {
            try
            {
                string sCommonApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

                string sDeploymentFile = sCommonApplicationData + REVU_PREFERENCES_FOLDER + REVU_PREFERENCES_FILENAME;
                sDeploymentFile = System.IO.Path.Combine(sDeploymentFile);

                // Without a per-user file, the deployment file is the only source. If that file is
                // missing too, every cached value stays at its default.
                if (!File.Exists(PREFERENCE_LOCATION))
                {
                    LoadDeployment(sDeploymentFile);
                }
                else
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(PREFERENCE_LOCATION);
                    XmlNode xnUser = xmlDocument.SelectSingleNode(PREFERENCE_HEADER);
                    // A user file without the expected root element ends loading here, and the
                    // deployment file is not read.
                    if (xnUser == null)
                        return;

                    XmlNode xnVersion = xnUser.Attributes.GetNamedItem(PREFERENCE_VERSION);
                    // A file whose Version is above PREFERENCE_VERSION_VALUE is skipped entirely;
                    // for example, 2.0 is read and 2.1 is ignored.
                    double dVersion = Double.Parse(xnVersion.Value, NFI);
                    if (dVersion <= PREFERENCE_VERSION_VALUE)
                    {
                        XmlNodeList xnlPreferences = xnUser.SelectNodes(PREFERENCE_RECORD);
                        if (xnlPreferences == null)
                            return;

                        foreach (XmlNode xnRecord in xnlPreferences)
                        {
                            // Because of the break below, only the first Record whose Key
                            // attribute matches KEY_PREFERENCES_DICTIONARY is applied, and other
                            // records are passed over.
                            string sKey = xnRecord.Attributes.GetNamedItem(PREFERENCE_KEY).Value;
                            if (sKey == KEY_PREFERENCES_DICTIONARY) // Preferences
                            {
                                XmlNode xnGeneral = xnRecord.SelectSingleNode(KEY_GENERAL);
                                LoadGeneralNode(xnGeneral);

                                // The deployment file is applied over the user's values only when
                                // its last-write time is later than the DeployTimeStamp stored in
                                // the record. That timestamp is read as DateTime ticks. If it is
                                // missing or not a number, the minimum date is used, so any
                                // existing deployment file wins.
                                if (File.Exists(sDeploymentFile))
                                {
                                    DateTime dtLastDeployment = DateTime.MinValue;
                                    XmlNode xnLastDeployment = xnRecord.SelectSingleNode(KEY_DEPLOY_TIMESTAMP);
                                    if (xnLastDeployment != null)
                                    {
                                        long lLastDeployment;
                                        if (long.TryParse(xnLastDeployment.FirstChild.Value, out lLastDeployment))
                                        {
                                            dtLastDeployment = new DateTime(lLastDeployment);
                                        }
                                    }

                                    DateTime dtDeployLastWriteTime = File.GetLastWriteTime(sDeploymentFile);
                                    if (dtDeployLastWriteTime > dtLastDeployment)
                                    {
                                        LoadDeployment(sDeploymentFile);
                                    }
                                }

                                break;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the General node of a deployment export whose root is EXPORT_KEY_HEADER and whose
        /// Version is at most EXPORT_VERSION. A missing file or a different root changes nothing,
        /// while a missing Version attribute throws into the catch in Load.
        /// </summary>
        private static void LoadDeployment(string pDeployFile)
        {
            if (File.Exists(pDeployFile))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(pDeployFile);

                XmlNode xnExport = xmlDocument.SelectSingleNode(EXPORT_KEY_HEADER);
                if (xnExport != null)
                {
                    XmlNode xnVersion = xnExport.Attributes.GetNamedItem(EXPORT_KEY_VERSION);
                    double dVersion = Double.Parse(xnVersion.Value, NFI);
                    if (dVersion <= EXPORT_VERSION)
                    {
                        XmlNode xnGeneral = xnExport.SelectSingleNode(KEY_GENERAL);
                        LoadGeneralNode(xnGeneral);
                    }
                }
            }
        }

        /// <summary>
        /// Each of the four settings is optional and is read from the first child text of its
        /// element. Brightness is parsed with NFI, and the flags use Boolean.Parse, which accepts
        /// True or False in any letter case. An element with no text has no FirstChild and throws,
        /// leaving the earlier settings from this node already applied.
        /// </summary>
        private static void LoadGeneralNode(XmlNode pGeneral)
        {
            if (pGeneral != null)
            {
                XmlNode xnSubNode = pGeneral.SelectSingleNode(KEY_UI_BRIGHTNESS);
                if (xnSubNode != null)
                {
                    s_fUIBrightness = Single.Parse(xnSubNode.FirstChild.Value, NFI);
                }

                xnSubNode = pGeneral.SelectSingleNode(KEY_UI_CLASSICMODE);
                if (xnSubNode != null)
                {
                    s_bUIClassicMode = Boolean.Parse(xnSubNode.FirstChild.Value);
                }

                xnSubNode = pGeneral.SelectSingleNode(KEY_SHOW_SPLASH_SCREEN);
                if (xnSubNode != null)
                {
                    s_bShowSplashScreen = Boolean.Parse(xnSubNode.FirstChild.Value);
                }

                xnSubNode = pGeneral.SelectSingleNode(KEY_MULTI_REVU);
                if (xnSubNode != null)
                {
                    s_bMultiRevu = Boolean.Parse(xnSubNode.FirstChild.Value);
                }

            }
        }
    }
}
