namespace ValviDor.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// Writes a shortcut-to-feature map to the user's file or to a file the user names.
	/// </summary>
	public interface IKeyboardShortcutWriter
	{
		void SaveKeyboardShortcuts(KeyboardShortcutMapper pMapper);

		/// <summary>
		/// False when the file could not be written.
		/// </summary>
		bool SaveKeyboardShortcutsAs(string pFilename, KeyboardShortcutMapper pMapper);
	}
}
