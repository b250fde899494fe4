/*
 * Reads and writes keyboard shortcut bindings as an XML file in the preferences directory, with a
 * copy bundled in the app as a fallback. Before each read, CheckDeployment copies the bundled file
 * into place if the preferences copy is missing. A read that fails or finds a duplicate shortcut
 * yields null, and the bundled file is parsed instead. Saving rewrites a whole file from a
 * KeyboardShortcutMapper and raises ShortcutsChanged only when the target is the preferences file.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using Mac.Common;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;
using SelleTro.Redline;
using static PlatformCommon.Localization.LocalizationUtilities;

namespace Mac.Common.User.Shortcuts
{
    public class XMLKeyboardShortCutLoader : IKeyboardShortcutLoader, IKeyboardShortcutWriter
    {
        /// <summary>
        /// Raised only after a write to the preferences path completes; exports to other paths stay
        /// silent.
        /// </summary>
        public event Action ShortcutsChanged;

        public const string KEYBOARD_SHORTCUTS_FILENAME = "KeyboardShortcuts.xml";

        public const string HEADER = "KeyboardShortcuts";
        public const string SHORTCUT = "Shortcut";
        public const string MODIFIER = "Modifier";
        public const string CHARACTERS = "Characters";
        public const string CHARCODE = "CharCode";
        public const string FEATURE = "Feature";
        public const string VERSION = "Version";
        public const string CURRENT_VERSION = "1.1";

        #region IShortcutLoader


        /// <summary>
        /// Get the shortcuts from the file
        /// If there is an error while loading in the keyboard shortcuts, load the defaults
        /// </summary>
        public Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcuts()
        {
            CheckDeployment();

            var lShortcuts = GetKeyboardShortcuts( Path.Combine( PreferenceCan.PREFERENCE_LOCATION_PATH, KEYBOARD_SHORTCUTS_FILENAME ));
            // Null means the preferences file was unreadable or held a duplicate; the bundled
            // defaults can also yield null.
            return lShortcuts ?? GetKeyboardShortcutDefaults();
        }

        public Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutDefaults()
        {
            return GetKeyboardShortcuts( BundleManager.PathForResource( "Framework/Support/Preferences/KeyboardShortcuts", "xml" ));
        }

        /// <summary>
        /// Applies the same parsing rules without deploying or falling back, so any failure returns
        /// null.
        /// </summary>
        public Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutsFromFile( string pPath )
        {
            return GetKeyboardShortcuts( pPath );
        }

        /// <summary>
        /// Every Shortcut element needs Modifier, CharCode and Feature children with text; a
        /// missing node, a non-integer value or a load error throws and becomes null.
        /// </summary>
        private Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcuts( string pPath )
        {
            HashSet<IKeyboardShortCut> lKeyboardShortcutSet = new HashSet<IKeyboardShortCut>();
            Dictionary<string, List<IKeyboardShortCut>> lKeyboardShortcutDictionary = new Dictionary<string, List<IKeyboardShortCut>>();

            try
            {
                XmlDocument lDocument = new XmlDocument();
                // Without a resolver, external DTDs or entities referenced by the file are not
                // fetched.
                lDocument.XmlResolver = null;
                lDocument.Load( pPath );

                XmlNode lHeaderNode = lDocument.SelectSingleNode( HEADER );

                foreach ( XmlNode lShortcutNode in lHeaderNode.SelectNodes( SHORTCUT ) )
                {
                    int lModifier = int.Parse( lShortcutNode.SelectSingleNode( MODIFIER ).FirstChild.Value );
                    // The integer becomes one character; for example CharCode 63232 (0xF700) gives
                    // U+F700, matching UpArrowFunctionKey.
                    char lCharCode = (char)int.Parse( lShortcutNode.SelectSingleNode( CHARCODE ).FirstChild.Value );
                    string lFeature = lShortcutNode.SelectSingleNode( FEATURE ).FirstChild.Value;

                    var lKeyboardShortcut = new KeyboardShortcut(lModifier, lCharCode.ToString());
                    if ( !lKeyboardShortcutSet.Add( lKeyboardShortcut ) )
                    {
                        // A single repeated shortcut discards the whole file, including entries
                        // already parsed.
                        return null;
                    }

                    List<IKeyboardShortCut> lShortcutList;
                    if ( !lKeyboardShortcutDictionary.TryGetValue( lFeature, out lShortcutList ) )
                    {
                        lShortcutList = new List<IKeyboardShortCut>();
                        lKeyboardShortcutDictionary[lFeature] = lShortcutList;
                    }

                    lShortcutList.Add( lKeyboardShortcut );
                }
            }
            catch ( Exception )
            {
                // Every failure, including a missing file, reaches the caller only as null.
                return null;
            }

            return lKeyboardShortcutDictionary;
        }

        #endregion IShortcutLoader

        #region IShortcutWriter

        public void SaveKeyboardShortcuts( KeyboardShortcutMapper pMapper )
        {
            string lPath = Path.Combine( PreferenceCan.PREFERENCE_LOCATION_PATH, KEYBOARD_SHORTCUTS_FILENAME );

            SaveKeyboardShortcuts( lPath, pMapper );
        }

        /// <summary>
        /// Saving to the preferences path through here also notifies, because the check compares
        /// paths.
        /// </summary>
        public bool SaveKeyboardShortcutsAs( string pFilename, KeyboardShortcutMapper pMapper )
        {
            return SaveKeyboardShortcuts( pFilename, pMapper );
        }

        private bool SaveKeyboardShortcuts( string pFilename, KeyboardShortcutMapper pMapper )
        {
            try
            {
                System.IO.File.WriteAllText( pFilename, "" );
                XmlTextWriter lWriter = new XmlTextWriter( pFilename, System.Text.Encoding.UTF8 );
                lWriter.Formatting = Formatting.Indented;

                // Make header node
                lWriter.WriteStartDocument();
                lWriter.WriteStartElement( HEADER );
                lWriter.WriteAttributeString( VERSION, CURRENT_VERSION );


                foreach(var keyvalue in pMapper.KeyboardShortcuts)
                {
                    var feature = keyvalue.Value;
                    var shortcut = keyvalue.Key as IKeyboardShortcutMac;
              
                    lWriter.WriteStartElement( SHORTCUT );

                    lWriter.WriteStartElement( MODIFIER );
                    lWriter.WriteString( shortcut.ModifierKeys.ToString() );
                    lWriter.WriteEndElement();

                    lWriter.WriteStartElement( CHARCODE );
                    // Only the first character is stored, as its decimal code; an empty Characters
                    // throws, and the save returns false.
                    lWriter.WriteString( ((int)shortcut.Characters[0]).ToString() );
                    lWriter.WriteEndElement();

                    lWriter.WriteStartElement( FEATURE );
                    lWriter.WriteString(feature);
                    lWriter.WriteEndElement();

                    lWriter.WriteEndElement();
                }


                //Write end HEADER element and then end entire doc
                lWriter.WriteEndElement();
                lWriter.WriteEndDocument();
                // Listeners are notified only after closing, so a reload reads the complete file.
                lWriter.Close();

                // Notify listeners when the shortcuts in the preferences location were written
                if ( pFilename == Path.Combine( PreferenceCan.PREFERENCE_LOCATION_PATH, KEYBOARD_SHORTCUTS_FILENAME ) )
                {
                    // This is an exact string comparison, so an equivalent path spelled
                    // differently does not notify.
                    if ( ShortcutsChanged != null )
                        ShortcutsChanged();
                }
            }
            catch ( Exception )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deploys only when the file is absent; a corrupt existing file is left in place for the
        /// read fallback.
        /// </summary>
        private void CheckDeployment()
        {
            String kbShortcutsPath = Path.Combine( PreferenceCan.PREFERENCE_LOCATION_PATH, KEYBOARD_SHORTCUTS_FILENAME );
            if ( File.Exists(kbShortcutsPath) == false )
            {
                Deploy();
            }
        }

        private void Deploy()
        {
            try
            {
                String lPath = Path.Combine( PreferenceCan.PREFERENCE_LOCATION_PATH, KEYBOARD_SHORTCUTS_FILENAME );

                String lDirectory = System.IO.Path.GetDirectoryName( lPath );
                if (Directory.Exists(lDirectory) == false )
                {
                    System.IO.Directory.CreateDirectory( lDirectory );
                }

                // We're deleting mainly bc we're trying to beat up the file. I left it to false when we copy for posterity
                // https://msdn.microsoft.com/en-us/library/system.io.file.copy(v=vs.110).aspx
                // We want to overwrite, that's why we're deleting it first. Remove if this bugs at some point.
                System.IO.File.Delete( lPath );
                // If the copy fails, the preferences file stays missing and reads fall back to the
                // bundled defaults.
                System.IO.File.Copy( BundleManager.PathForResource( "Framework/Support/Preferences/KeyboardShortcuts", "xml" ), lPath, false );
            }
            catch ( Exception pException )
            {
                PDFUtil.Report.Err( pException, "Error Deploying Keyboardshortcuts" );
            }
        }

        #endregion IShortcutWriter
    }
}
