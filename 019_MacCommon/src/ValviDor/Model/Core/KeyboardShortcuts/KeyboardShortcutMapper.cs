using System.Collections.Generic;

using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace ValviDor.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// The shortcut-to-feature map handed to a writer; each shortcut runs one feature, while a
	/// feature may have several shortcuts.
	/// </summary>
	public class KeyboardShortcutMapper
	{
		private readonly Dictionary<IKeyboardShortCut, string> m_oKeyboardShortcuts;

		public KeyboardShortcutMapper(IEnumerable<KeyValuePair<IKeyboardShortCut, string>> pShortcuts)
		{
			m_oKeyboardShortcuts = new Dictionary<IKeyboardShortCut, string>();
			foreach (var lShortcut in pShortcuts)
				m_oKeyboardShortcuts[lShortcut.Key] = lShortcut.Value;
		}

		public IReadOnlyDictionary<IKeyboardShortCut, string> KeyboardShortcuts
		{
			get { return m_oKeyboardShortcuts; }
		}
	}
}
