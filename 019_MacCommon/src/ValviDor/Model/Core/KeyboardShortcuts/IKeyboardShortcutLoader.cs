using System.Collections.Generic;

using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace ValviDor.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// Reads shortcuts grouped by the feature key they run; a failed read gives null.
	/// </summary>
	public interface IKeyboardShortcutLoader
	{
		/// <summary>
		/// The user's shortcuts, or the shipped defaults when the user's file cannot be read.
		/// </summary>
		Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcuts();

		Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutDefaults();

		Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutsFromFile(string pPath);
	}
}
