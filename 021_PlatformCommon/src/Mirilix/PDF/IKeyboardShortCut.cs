using System.Collections.Generic;

using SelleTro;

namespace Mirilix.PDF
{
    public enum ModifierFlags
    {
        None = 0,
        /// <summary>
        /// The flag values match the AppKit modifier mask bits, so a shortcut's ModifierFlags can
        /// be combined with bitwise OR, e.g. Shift | Command gives (1 &lt;&lt; 17) + (1 &lt;&lt;
        /// 20) = 1179648.
        /// </summary>
        Shift = 1 << 17,
        Control = 1 << 18,
        Alt = 1 << 19,
        Command = 1 << 20,
        /// <summary>
        /// Bit 23 is used for Function; bits 21 and 22 are skipped in this enum.
        /// </summary>
        Function = 1 << 23,
        // The names the application gives the modifier keys of a key event.
        ModifierShift = Shift,
        ModifierControl = Control,
        ModifierOption = Alt,
        ModifierCommand = Command,
    }

    public interface IKeyboardShortCut
    {
        /// <summary>
        /// This is held as an int rather than the enum so that several flags can be combined in one
        /// value.
        /// </summary>
        int ModifierFlags { get; }
        string Characters { get; }

        List<string> ModifierStrings { get; }

        /// <summary>
        /// The modifier symbols followed by the key, as menus and the shortcut editor show it.
        /// </summary>
        string DisplayString { get; }

        string GetShortcutString();
    }

    public interface IKeyboardShortcutLoader
    {
        /// <summary>
        /// The map goes both ways, so each shortcut and each string may appear only once; a
        /// duplicate on either side breaks the lookup.
        /// </summary>
        BiDirectionalDictionary<IKeyboardShortCut, string> GetKeyboardShortcuts();
    }
}
