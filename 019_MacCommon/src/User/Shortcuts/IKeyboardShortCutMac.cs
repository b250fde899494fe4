/*
 * Extends the shared shortcut contract with an integer modifier mask and the key's characters; the
 * XML writer keeps only the first character.
 */
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace Mac.Common.User.Shortcuts
{
    public interface IKeyboardShortcutMac : IKeyboardShortCut
    {
        int ModifierKeys { get; }
        string Characters { get; }
    }
}
