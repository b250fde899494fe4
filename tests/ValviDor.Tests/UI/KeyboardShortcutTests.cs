/*
 * Checks the shortcut rules and labels: which key combinations ShortcutPermissions refuses
 * outright, which it treats as built in and unchangeable, and how a shortcut is shown as modifier
 * glyphs followed by a key cap.
 */
using AppKit;
using Mac.Common.User.Shortcuts;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class KeyboardShortcutTests
    {
        /// <summary>
        /// Modifiers are plain ints taken from the AppKit masks, so combined keys are a bitwise OR
        /// of them.
        /// </summary>
        private const int Command = (int)NSEventModifierMask.CommandKeyMask;
        private const int ShiftCommand = (int)(NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask);

        [Fact]
        public void SystemAndReservedKeysAreForbiddenAndBuiltInOnesFixedWhateverTheCase()
        {
            var permissions = new ShortcutPermissions();

            Assert.True(permissions.IsShortcutForbidden(new KeyboardShortcut(Command, "q")));
            Assert.True(permissions.IsShortcutForbidden(new KeyboardShortcut(ShiftCommand, "\u001b")));
            Assert.True(permissions.IsShortcutForbidden(new KeyboardShortcut(Command, string.Empty)));
            Assert.False(permissions.IsShortcutForbidden(new KeyboardShortcut(Command, "k")));

            // An upper-case S still counts as fixed, so the check does not depend on the key's
            // case.
            Assert.True(permissions.IsShortcutFixed(new KeyboardShortcut(Command, "S")));
            Assert.False(permissions.IsShortcutFixed(new KeyboardShortcut(Command, "k")));
        }

        [Fact]
        public void DisplayStringShowsModifierGlyphsThenTheKeyCap()
        {
            Assert.Equal("⇧⌘S", new KeyboardShortcut(ShiftCommand, "s").DisplayString);
            Assert.Equal(" (F5)", new KeyboardShortcut(0, "\uF708").GetShortcutString());
        }
    }
}
