/*
 * Checks the shortcut editor with Polygon selected. Command+H can't be added. Command+K, already
 * held by Cloud, raises the assigned warning, and adding it moves it from Cloud to Polygon.
 */
using AppKit;
using Mac.Common.User.Shortcuts;
using ValviDor.Model.Core.KeyboardShortcuts;
using ValviDor.ViewModel.Core;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class KeyboardShortcutEditorTests
    {
        /// <summary>
        /// The Command key's modifier mask, as the int the shortcut model takes.
        /// </summary>
        static readonly int Command = (int)NSEventModifierMask.CommandKeyMask;

        [Fact]
        public void AShortcutAnotherFeatureHasIsMovedOverAndAReservedOneIsRefused()
        {
            var cloud = new ShortcutFeatureModel("Markup.Cloud", "Cloud", null, "Markup", new[] { new KeyboardShortcut(Command, "k") });
            var polygon = new ShortcutFeatureModel("Markup.Polygon", "Polygon", null, "Markup", null);
            var editor = new KeyboardShortcutMappingViewModel(new ShortcutFeatureModel[0], new[] { cloud, polygon }, null, null, new ShortcutPermissions());
            var tab = editor.Commands;
            // Children[1] is Polygon, the second feature in the Markup group.
            tab.SelectedNode = tab.Groups[0].Children[1];

            tab.CurrentShortcut = new KeyboardShortcut(Command, "h");
            // Command+H is refused for any feature, reserved per the test name.
            Assert.False(tab.CanAddShortcut);

            // Upper-case K still matches Cloud's lower-case k, and the moved shortcut keeps the
            // lower-case key.
            tab.CurrentShortcut = new KeyboardShortcut(Command, "K");
            Assert.True(tab.IsCurrentlyAssignedWarning);
            tab.AddShortcutCommand.Execute(null);

            Assert.Empty(cloud.Shortcuts);
            Assert.Equal(new KeyboardShortcut(Command, "k"), Assert.Single(polygon.Shortcuts));
            // Once Polygon holds the shortcut, it can't be added again.
            Assert.False(tab.CanAddShortcut);
        }
    }
}
