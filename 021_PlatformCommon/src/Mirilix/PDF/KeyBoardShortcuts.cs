using System;
using System.Xml;
using AppKit;
using System.IO;
using SelleTro;
using SelleTro.Redline;

namespace Mirilix.PDF
{
    /// <summary>
    /// implementation of a keyboard shortcut
    /// </summary>
    public class KeyboardShortcut : IKeyboardShortCut
    {
        /// <summary>
        /// Unicode code points for the shift, option and command symbols shown in menus.
        /// </summary>
        public const int SHIFT = 8679;
        public const int OPTION = 8997;
        public const int COMMAND = 8984;

        /// <summary>
        /// Initializes a new instance of the <see cref="Mirilix.PDF.KeyboardShortcut"/> class.
        /// </summary>
        /// <param name="pModifierFlags">P modifier flags.</param>
        /// <param name="pCharacters">P characters.</param>
        public KeyboardShortcut(int pModifierFlags, string pCharacters)
        {
            ModifierFlags = pModifierFlags;
            Characters = pCharacters;
        }

        /// <summary>
        /// Gets the modifier flags.
        /// </summary>
        /// <value>The modifier flags.</value>
        public int ModifierFlags
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the characters.
        /// </summary>
        /// <value>The characters.</value>
        public String Characters
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the modifier strings.
        /// </summary>
        /// <value>The modifier strings.</value>
        public System.Collections.Generic.List<String> ModifierStrings
        {
            get
            {
                System.Collections.Generic.List<String> oReturnStrings = new System.Collections.Generic.List<string>();
                // Each modifier is tested by its own mask, and symbols are added in shift, option,
                // control, command order; for shift plus command with "s" the display string is "
                // (⇧⌘S)".
                if (((int)NSEventModifierMask.ShiftKeyMask & ModifierFlags) == (int)NSEventModifierMask.ShiftKeyMask)
                {
                    oReturnStrings.Add(Char.ConvertFromUtf32(SHIFT));
                }
                if (((int)NSEventModifierMask.AlternateKeyMask & ModifierFlags) == (int)NSEventModifierMask.AlternateKeyMask)
                {
                    oReturnStrings.Add(Char.ConvertFromUtf32(OPTION));
                }
                if (((int)NSEventModifierMask.ControlKeyMask & ModifierFlags) == (int)NSEventModifierMask.ControlKeyMask)
                {
                    oReturnStrings.Add("^");
                }
                if (((int)NSEventModifierMask.CommandKeyMask & ModifierFlags) == (int)NSEventModifierMask.CommandKeyMask)
                {
                    oReturnStrings.Add(Char.ConvertFromUtf32(COMMAND));
                }
                return oReturnStrings;
            }
        }

        /// <summary>
        /// The text GetShortcutString puts in parentheses.
        /// </summary>
        public String DisplayString
        {
            get { return String.Concat(ModifierStrings) + GetDisplayString(); }
        }

        /// <summary>
        /// Gets the shortcut string.
        /// </summary>
        /// <returns>The shortcut string.</returns>
        public String GetShortcutString()
        {
            String oReturnString = String.Empty;
            oReturnString = " (";
            foreach (String oString in ModifierStrings)
            {
                oReturnString = oReturnString + oString;
            }
            oReturnString += GetDisplayString();
            oReturnString += ")";
            return oReturnString;
        }

        /// <summary>
        /// Function key codes from AppKit become readable names or arrow symbols; any other
        /// character is shown upper-cased.
        /// </summary>
        private string GetDisplayString()
        {
            string retVal = string.Empty;
            char[] chars = Characters.ToCharArray();
            foreach (char c in chars)
            {
                switch (c)
                {
                    case '\uF702': // left arrow
                        retVal += Char.ConvertFromUtf32(8592);
                        break;
                    case '\uF703': // right arrow
                        retVal += Char.ConvertFromUtf32(8594);
                        break;

                    case '\uF729': // home
                        retVal += Char.ConvertFromUtf32(8598);
                        break;
                    case '\uF72B': // end
                        retVal += Char.ConvertFromUtf32(8600);
                        break;
                    case '\uF705':
                        retVal += "F2";
                        break;
                    case '\uF706':
                        retVal += "F3";
                        break;
                    case '\uF707':
                        retVal += "F4";
                        break;
                    case '\x7F':
                        //delete
                        retVal += "DEL";
                        break;
                    default:
                        retVal += c.ToString().ToUpper();
                        break;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="Mirilix.PDF.KeyboardShortcut"/>.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="Mirilix.PDF.KeyboardShortcut"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="Mirilix.PDF.KeyboardShortcut"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            KeyboardShortcut oOther = obj as KeyboardShortcut;
            if (oOther != null)
            {
                // Character matching ignores case, so "A" and "a" with equal modifiers are the
                // same shortcut; GetHashCode lowercases too, keeping the two consistent.
                return oOther.ModifierFlags == this.ModifierFlags && oOther.Characters.ToLower() == Characters.ToLower();
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a <see cref="Mirilix.PDF.KeyboardShortcut"/> object.
        /// </summary>
        /// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
        public override int GetHashCode()
        {
            return ModifierFlags.GetHashCode() ^ Characters.ToLower().GetHashCode();
        }
    }

    /// <summary>
    /// implmentation of the keyboardshortcuts
    /// </summary>
    public class XMLKeyboardShortCutLoader : IKeyboardShortcutLoader
    {
        #region Constants
        public const String KEYBOARD_SHORTCUTS_FILENAME = "KeyboardShortcuts.xml";
        public const String HEADER = "KeyboardShortcuts";
        public const String SHORTCUT = "Shortcut";
        public const String MODIFIER = "Modifier";
        public const String CHARACTERS = "Characters";
        public const String FEATURE = "Feature";
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Mirilix.PDF.XMLKeyboardShortCutLoader"/> class.
        /// </summary>
        public XMLKeyboardShortCutLoader()
        {
        }


        /// <summary>
        /// Gets the keyboard shortcuts.
        /// </summary>
        /// <returns>The keyboard shortcuts.</returns>
        public BiDirectionalDictionary<IKeyboardShortCut, string> GetKeyboardShortcuts()
        {
            // Deployment runs on every load, so edits in the preferences file are always
            // overwritten by the bundled copy.
            CheckDeployment();
            BiDirectionalDictionary<IKeyboardShortCut, string> oMap = new BiDirectionalDictionary<IKeyboardShortCut, string>();
            try
            {
                XmlDocument oXMLDoc = new XmlDocument();
                // No resolver, so external entities and DTDs in the file are not fetched.
                oXMLDoc.XmlResolver = null;
                oXMLDoc.Load(Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, KEYBOARD_SHORTCUTS_FILENAME));

                XmlNode oShortcuts = oXMLDoc.SelectSingleNode(HEADER);
                XmlNodeList oShortcutList = oShortcuts.SelectNodes(SHORTCUT);

                //loead each shortcut
                foreach (XmlNode oShortcut in oShortcutList)
                {
                    // A missing Modifier or Feature node, a non-number modifier, or a duplicate
                    // shortcut throws and ends the loop; shortcuts added before it are kept.
                    int iModMask = int.Parse(oShortcut.SelectSingleNode(MODIFIER).FirstChild.Value);
                    XmlNode oCharsNode = oShortcut.SelectSingleNode(CHARACTERS);
                    // Characters is optional and defaults to an empty string.
                    string sChars = oCharsNode != null ? oCharsNode.FirstChild.Value : string.Empty;
                    string sFeature = oShortcut.SelectSingleNode(FEATURE).FirstChild.Value;
                    IKeyboardShortCut kscKeyboardShortcut = new KeyboardShortcut(iModMask, sChars);
                    oMap.Add(kscKeyboardShortcut, sFeature);
                }
            }
            catch (Exception) //Could'nt load the file
            {
            }
            return oMap;
        }

        private void CheckDeployment()
        {
            //move the keyboard shortcuts
            try
            {
                string strFullPath = System.IO.Path.Combine(SelleTro.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "KeyboardShortcuts.xml");
                string strDirectoryName = System.IO.Path.GetDirectoryName(strFullPath);
                if (!System.IO.Directory.Exists(strDirectoryName))
                {
                    System.IO.Directory.CreateDirectory(strDirectoryName);
                }
                // Deleting first lets Copy succeed, since File.Copy without overwrite fails when
                // the target exists.
                System.IO.File.Delete(strFullPath);
                string pathForResource = Mirilix.Framework.Redline.Core.Container.BundleManager.PathForResource("Framework/Support/Preferences/KeyboardShortcuts", "xml");
                System.IO.File.Copy(pathForResource, strFullPath);
            }
            catch (Exception oExc)
            {
                PDF.Util.PDFUtil.Report.Err(oExc, "Error Deploying Keyboardshortcuts");
            }
        }
    }
}
