using System.Collections.Generic;
using System.Collections.ObjectModel;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace ValviDor.Model.Core.KeyboardShortcuts
{
	/// <summary>
	/// A feature as the shortcut editor shows it: its key, name, icon and the group it is listed
	/// under, and its shortcuts (the first one is the one shown).
	/// </summary>
	public class ShortcutFeatureModel
	{
		public ShortcutFeatureModel(string pKey, string pName, string pIcon, string pGroup, IEnumerable<IKeyboardShortCut> pShortcuts)
		{
			Key = pKey;
			Name = pName;
			Icon = pIcon;
			Group = pGroup;
			Shortcuts = new ObservableCollection<IKeyboardShortCut>(pShortcuts ?? new IKeyboardShortCut[0]);
		}

		public string Key { get; private set; }

		public string Name { get; private set; }

		public string Icon { get; private set; }

		public string Group { get; private set; }

		public ObservableCollection<IKeyboardShortCut> Shortcuts { get; private set; }
	}
}
