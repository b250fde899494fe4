/*
 * Represents keyboard shortcuts and the rules for which ones users may assign. KeyboardShortcut
 * stores AppKit modifier flags and a character string, renders them as symbols for menus, and
 * compares shortcuts with letter case ignored. ShortcutPermissions holds static sets of fixed and
 * reserved shortcuts built from KeyboardShortcut instances. Its lookups therefore depend on
 * KeyboardShortcut's Equals and GetHashCode, and the fixed table maps shortcuts to the same
 * feature key strings that the Features class registers.
 */
using System;
using System.Collections.Generic;
using AppKit;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace Mac.Common.User.Shortcuts
{
    /// <summary>
    /// A value type in practice: both properties are set once in the constructor, and equality is
    /// defined over them.
    /// </summary>
    public class KeyboardShortcut : IKeyboardShortcutMac, IKeyboardShortCut
    {
        /// <summary>
        /// Maps a shifted symbol to the unshifted key of the same physical key on a US layout, for
        /// example '!' to "1" and '?' to "/". When Shift is among the modifiers, the shortcut then
        /// reads Shift plus the base key.
        /// </summary>
        private readonly IReadOnlyDictionary<char, string> _shortcutShiftDisplayMap = new Dictionary<char, string>
        {
            {'~', "`"},
            {'!', "1"},
            {'@', "2"},
            {'#', "3"},
            {'$', "4"},
            {'%', "5"},
            {'^', "6"},
            {'&', "7"},
            {'*', "8"},
            {'(', "9"},
            {')', "0"},
            {'_', "-"},
            {'+', "="},
            {'{', "["},
            {'}', "]"},
            {':', ";"},
            {'\"', "'"},
            {'|', "\\"},
            {'<', ","},
            {'>', "."},
            {'?', "/"},
        };

        /// <summary>
        /// Special keys to display glyphs. This map is checked before the shift map, so these
        /// glyphs are used whatever the modifiers.
        /// </summary>
        private readonly IReadOnlyDictionary<char, string> _keyToDisplayMap = new Dictionary<char, string>
        {
            {'\u000d', "↵"}, // Return
            {'\u0009', "⇥"}, // Tab
            {' ', "␣"}, //Space
            {'\u007f', "⌫"}, // Backspace
            {'\u0003', "⌤"}, // Enter
            {'\uF700', "↑"}, // Up
            {'\uF701', "↓"}, // Down
            {'\uF702', "←"}, // Left
            {'\uF703', "→"}, // Right
            {'\uF704', "F1"},
            {'\uF705', "F2"},
            {'\uF706', "F3"},
            {'\uF707', "F4"},
            {'\uF708', "F5"},
            {'\uF709', "F6"},
            {'\uF70A', "F7"},
            {'\uF70B', "F8"},
            {'\uF70C', "F9"},
            {'\uF70D', "F10"},
            {'\uF70E', "F11"},
            {'\uF70F', "F12"},
            {'\uF710', "F13"},
            {'\uF711', "F14"},
            {'\uF712', "F15"},
            {'\uF713', "F16"},
            {'\uF714', "F17"},
            {'\uF715', "F18"},
            {'\uF716', "F19"},
            {'\uF717', "F20"},
            {'\uF718', "F21"},
            {'\uF719', "F22"},
            {'\uF728', "⌦"}, // Forward Delete
            {'\uF729', "↖"}, // Home
            {'\uF72B', "↘"}, // End
            {'\uF72C', "⇞"}, // Page Up
            {'\uF72D', "⇟"}, // Page Down
        };

        /// <summary>
        /// pModifierFlags holds NSEventModifierMask bits, as ModifierStrings tests. pCharacters is
        /// stored as given, and its case affects display only, because equality ignores it.
        /// </summary>
        public KeyboardShortcut(int pModifierFlags, string pCharacters)
        {
            ModifierKeys = pModifierFlags;
            Characters = pCharacters;
        }

        /// <summary>
        /// Code points passed to char.ConvertFromUtf32 to build the modifier symbols. They are
        /// display characters, not flags, and are never compared with ModifierKeys.
        /// ShortcutPermissions has private fields with the same names that hold mask flags.
        /// </summary>
        public const int SHIFT = 0x21E7;
        public const int OPTION = 0x2325;
        public const int COMMAND = 0x2318;

        public int ModifierKeys { get; private set; }

        /// <summary>
        /// The explicit interface member exposes the same value under IKeyboardShortCut's name.
        /// </summary>
        int IKeyboardShortCut.ModifierFlags { get { return ModifierKeys; } }

        public string Characters { get; private set; }

        /// <summary>
        /// Order is Shift, Option, Control, Command. Each flag is tested by masking with its own
        /// bit, so other bits in ModifierKeys are ignored. Control has no symbol constant and is
        /// shown as "^".
        /// </summary>
        public List<string> ModifierStrings
        {
            get
            {
                var voModifierStrings = new List<string>();
                if ((ModifierKeys & (int)NSEventModifierMask.ShiftKeyMask) == (int)NSEventModifierMask.ShiftKeyMask)
                    voModifierStrings.Add(char.ConvertFromUtf32(SHIFT));
                if ((ModifierKeys & (int)NSEventModifierMask.AlternateKeyMask) == (int)NSEventModifierMask.AlternateKeyMask)
                    voModifierStrings.Add(char.ConvertFromUtf32(OPTION));
                if ((ModifierKeys & (int)NSEventModifierMask.ControlKeyMask) == (int)NSEventModifierMask.ControlKeyMask)
                    voModifierStrings.Add("^");
                if ((ModifierKeys & (int)NSEventModifierMask.CommandKeyMask) == (int)NSEventModifierMask.CommandKeyMask)
                    voModifierStrings.Add(char.ConvertFromUtf32(COMMAND));
                return voModifierStrings;
            }
        }

        /// <summary>
        /// Example: Shift|Command with "s" gives the Shift symbol, the Command symbol, then "S".
        /// Shift|Command with "#" ends in "3" because the shift map applies. With Command alone,
        /// "#" stays "#".
        /// </summary>
        public string DisplayString
        {
            get
            {
                var voModifierString = string.Empty;
                foreach (var modString in ModifierStrings)
                    voModifierString += modString;

                // With shift held, a shifted symbol is shown as its base key.
                voModifierString += GetDisplayString((ModifierKeys & (int)NSEventModifierMask.ShiftKeyMask) == (int)NSEventModifierMask.ShiftKeyMask);
                return voModifierString;
            }
        }

        /// <summary>
        /// The string starts with a space, so callers can append it directly after a menu title.
        /// </summary>
        public string GetShortcutString()
        {
            // The display string in parentheses, for example " (⇧⌘S)" with a leading space.
            return " (" + DisplayString + ")";
        }

        /// <summary>
        /// Only the first character is rendered, because both branches end the loop with break:
        /// "ab" shows as "A", and an empty string gives an empty result. Special keys come from
        /// _keyToDisplayMap, shifted symbols are mapped only when pShift is true, and anything else
        /// is upper-cased.
        /// </summary>
        private string GetDisplayString(bool pShift)
        {
            var voDisplay = string.Empty;
            var characters = Characters.ToCharArray();
            for (int i = 0; i < characters.Length; i++)
            {
                char character = characters[i];
                if (_keyToDisplayMap.TryGetValue(character, out var displayValue) || (pShift && _shortcutShiftDisplayMap.TryGetValue(character, out displayValue)))
                {
                    voDisplay += displayValue;
                    break;
                }
                else
                {
                    voDisplay += character.ToString().ToUpper();
                    break;
                }
            }
            return voDisplay;
        }

        /// <summary>
        /// Command with "S" equals Command with "s", because characters are compared lower-cased.
        /// The modifiers must match exactly, and an object that is not a KeyboardShortcut is never
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is KeyboardShortcut Shortcut &&
                   Shortcut.ModifierKeys == ModifierKeys &&
                   Shortcut.Characters.ToLower() == Characters.ToLower();
        }

        /// <summary>
        /// Hashes the lower-cased characters, so shortcuts equal under Equals share a hash. The
        /// reserved set and fixed table below rely on this.
        /// </summary>
        public override int GetHashCode()
        {
            return ModifierKeys.GetHashCode() ^ Characters.ToLower().GetHashCode();
        }
    }

    /// <summary>
    /// Decides which shortcuts cannot be reassigned. _fixed pins shortcuts to feature keys,
    /// _reserved lists exact system combinations, and _reservedChars blocks keys by character
    /// whatever the modifiers.
    /// </summary>
    public class ShortcutPermissions : IShortcutPermissions
    {
        /// <summary>
        /// Modifier masks built from NSEventModifierMask, combined with bitwise OR for the
        /// multi-key combinations.
        /// </summary>
        private static int COMMAND = (int)NSEventModifierMask.CommandKeyMask;
        private static int SHIFT = (int)NSEventModifierMask.ShiftKeyMask;
        private static int CTRL_COMMAND = (int)(NSEventModifierMask.ControlKeyMask | NSEventModifierMask.CommandKeyMask);
        private static int ALT_COMMAND = (int)(NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.CommandKeyMask);
        private static int SHIFT_COMMAND = (int)(NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask);
        private static int ALT_SHIFT_COMMAND = (int)(NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask);
        /// <summary>
        /// Most named keys are NSFunctionKey values cast to char, the characters AppKit reports for
        /// those keys. The rest are written as literals.
        /// </summary>
        private static char CHAR_F5 = (char)NSFunctionKey.F5;
        private static char CHAR_BACKSPACE = '\u007f';
        private static char CHAR_FORWARDDELETE = (char)NSFunctionKey.Delete;
        private static char CHAR_ESC = '\u001b';
        private static char CHAR_PAGEUP = (char)NSFunctionKey.PageUp;
        private static char CHAR_PAGEDOWN = (char)NSFunctionKey.PageDown;
        private static char CHAR_UP = (char)NSFunctionKey.UpArrow;
        private static char CHAR_DOWN = (char)NSFunctionKey.DownArrow;
        private static char CHAR_LEFT = (char)NSFunctionKey.LeftArrow;
        private static char CHAR_RIGHT = (char)NSFunctionKey.RightArrow;
        private static char CHAR_HOME = (char)NSFunctionKey.Home;
        private static char CHAR_END = (char)NSFunctionKey.End;
        private static char CHAR_INSERT = '\uF746';

        private static char CHAR_ENTER = '\u0003';
        private static char CHAR_PRINTSCREEN = '\uF739';
        private static char CHAR_SPACE = ' ';
        private static char CHAR_TAB = '\t';
        private static char CHAR_RETURN = '\r';
        private static char CHAR_NUMLOCK = '\uF739';

        /// <summary>
        /// Any shortcut whose first character is in this set is forbidden whatever its modifiers.
        /// For example, Command+Backspace is rejected even though it is not in _reserved.
        /// </summary>
        private static HashSet<char> _reservedChars = new HashSet<char>() { CHAR_BACKSPACE, CHAR_FORWARDDELETE, CHAR_ESC, CHAR_ENTER, CHAR_TAB, CHAR_RETURN, CHAR_NUMLOCK, CHAR_PRINTSCREEN };

        /// <summary>
        /// Exact combinations reserved for the system, matched through KeyboardShortcut.Equals, so
        /// letter case does not matter. (0, space) appears twice and the HashSet keeps one. Entries
        /// whose character is Escape, Tab, Return or Enter are already caught by _reservedChars.
        /// </summary>
        public static HashSet<IKeyboardShortCut> _reserved = new HashSet<IKeyboardShortCut>()
        {
            new KeyboardShortcut(COMMAND, "h"), //Hide window/app
            new KeyboardShortcut(ALT_COMMAND, "h"),//Hide others
            new KeyboardShortcut(COMMAND, "m"), //Minimize win
            new KeyboardShortcut(ALT_COMMAND, "m"),//Minimize all
            new KeyboardShortcut(COMMAND, "q"),//Quit
            new KeyboardShortcut(ALT_COMMAND, "q"),//Quit all
            new KeyboardShortcut(ALT_COMMAND, CHAR_ESC.ToString()),//Toggle full screen
            new KeyboardShortcut(COMMAND, CHAR_SPACE.ToString()), // Spotlight search
            new KeyboardShortcut(0, CHAR_SPACE.ToString()), // Quicklook
            new KeyboardShortcut(COMMAND, CHAR_TAB.ToString()), // App window rotation
            new KeyboardShortcut(SHIFT_COMMAND, "~"), // Screenshots
            new KeyboardShortcut(SHIFT_COMMAND, "#"),
            new KeyboardShortcut(SHIFT_COMMAND, "$"),
            new KeyboardShortcut(COMMAND, ","), // Preferences
            new KeyboardShortcut(SHIFT_COMMAND, "q"),//Log out
            new KeyboardShortcut(ALT_SHIFT_COMMAND, "q"), //Log out all
            new KeyboardShortcut(SHIFT_COMMAND, "?"), // Help
            new KeyboardShortcut(0, CHAR_RETURN.ToString()), // Return key -- Enter on Mac
            new KeyboardShortcut(0, CHAR_INSERT.ToString()), // Backup insert key reserved
            new KeyboardShortcut(0, CHAR_TAB.ToString()), // Tab key
            new KeyboardShortcut(0, CHAR_ESC.ToString()), // Escape key
            new KeyboardShortcut(0, CHAR_SPACE.ToString()), // Space key (flag tool)
            new KeyboardShortcut(0, CHAR_ENTER.ToString())
        };

        /// <summary>
        /// Shortcuts pinned to feature keys. The values are the same strings as the Features
        /// constants, typed here as literals, so both must change together. F5 maps to an empty
        /// string: it counts as fixed without naming a feature. Lookups call
        /// KeyboardShortcut.Equals on the stored keys, so a shortcut object of another
        /// IKeyboardShortCut type never matches.
        /// </summary>
        private static IReadOnlyDictionary<IKeyboardShortCut, string> _fixed = new Dictionary<IKeyboardShortCut, string>
        {
            //Viewer
            {new KeyboardShortcut(COMMAND, "n"), "Document.New"},
            {new KeyboardShortcut(COMMAND, "o"), "File.Open"},
            {new KeyboardShortcut(COMMAND, "w"), "View.CloseTab"},
            {new KeyboardShortcut(COMMAND, "s"), "Document.Save"},
            {new KeyboardShortcut(SHIFT_COMMAND, "s"), "Document.SaveAs"},
            {new KeyboardShortcut(COMMAND, "z"), "Edit.Undo" },
            {new KeyboardShortcut(SHIFT_COMMAND, "z"), "Edit.Redo"},
            {new KeyboardShortcut(COMMAND, "x"), "Edit.Cut"},
            {new KeyboardShortcut(COMMAND, "c"), "Edit.Copy"},
            {new KeyboardShortcut(COMMAND, "v"), "Edit.Paste"},
            {new KeyboardShortcut(SHIFT_COMMAND, "v"), "Edit.PasteInPlace"},
            {new KeyboardShortcut(COMMAND, "a"), "SelectAll"},
            {new KeyboardShortcut(0, CHAR_F5.ToString()), string.Empty},

            {new KeyboardShortcut(0, "g"), "Snapshot"},

            // View
            {new KeyboardShortcut(COMMAND, "2"), "View.Split"},
            {new KeyboardShortcut(CTRL_COMMAND, "h"), "View.SplitVertical"},
            {new KeyboardShortcut(SHIFT_COMMAND, "@"), "Unsplit"},
            
            // Page & Annotation-Based
            {new KeyboardShortcut(0, CHAR_BACKSPACE.ToString()), "Delete"},
            {new KeyboardShortcut(0, CHAR_FORWARDDELETE.ToString()), "FunctionDelete"},
            {new KeyboardShortcut(0, CHAR_PAGEUP.ToString()), "View.PageUp"},
            {new KeyboardShortcut(0, CHAR_PAGEDOWN.ToString()), "View.PageDown"},
            {new KeyboardShortcut(0, CHAR_UP.ToString()), "Arrow.Up"},
            {new KeyboardShortcut(0, CHAR_DOWN.ToString()), "Arrow.Down"},
            {new KeyboardShortcut(0, CHAR_LEFT.ToString()), "Arrow.Left"},
            {new KeyboardShortcut(0, CHAR_RIGHT.ToString()), "Arrow.Right"},
            {new KeyboardShortcut(0, CHAR_HOME.ToString()), "View.PageFirst"},
            {new KeyboardShortcut(0, CHAR_END.ToString()), "View.PageLast"},
            {new KeyboardShortcut(SHIFT, CHAR_UP.ToString()), "Arrow.UpShift"},
            {new KeyboardShortcut(SHIFT, CHAR_DOWN.ToString()), "Arrow.DownShift"},
            {new KeyboardShortcut(SHIFT, CHAR_LEFT.ToString()), "Arrow.LeftShift"},
            {new KeyboardShortcut(SHIFT, CHAR_RIGHT.ToString()), "Arrow.RightShift"},
        };

        /// <summary>
        /// Read-only view of the same static table, for code in this assembly that needs the
        /// feature key of each fixed shortcut.
        /// </summary>
        internal IReadOnlyDictionary<IKeyboardShortCut, string> FixedShortcuts => _fixed;

        /// <summary>
        /// True when the shortcut is a key in _fixed, even where the mapped feature key is empty,
        /// as for F5.
        /// </summary>
        public bool IsShortcutFixed(IKeyboardShortCut pShortcut)
        {
            return _fixed.ContainsKey(pShortcut);
        }

        /// <summary>
        /// Forbidden means any one of three cases: the characters are null or empty, the first
        /// character is reserved, or the whole combination is reserved.
        /// </summary>
        public bool IsShortcutForbidden(IKeyboardShortCut pShortcut)
        {
            var macShortcut = pShortcut as IKeyboardShortcutMac;
            // The argument is read as IKeyboardShortcutMac to reach Characters. An empty or null
            // character string counts as forbidden.
            if (string.IsNullOrEmpty(macShortcut.Characters))
                return true;

            // Only the first character is checked against _reservedChars, matching the single
            // character that DisplayString renders.
            if (macShortcut != null && _reservedChars.Contains(macShortcut.Characters[0])) { return true; }

            // Final check is an exact match in _reserved, using the case-insensitive equality of
            // KeyboardShortcut.
            return _reserved.Contains(pShortcut);
        }
    }
}
