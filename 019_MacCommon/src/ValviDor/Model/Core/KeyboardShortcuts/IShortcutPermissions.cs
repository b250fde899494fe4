using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace ValviDor.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// Says which shortcuts belong to the application for good and which the user may not bind.
	/// </summary>
	public interface IShortcutPermissions
	{
		bool IsShortcutFixed(IKeyboardShortCut pShortcut);

		bool IsShortcutForbidden(IKeyboardShortCut pShortcut);
	}
}
