using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.KeyboardShortcuts;
using ValviDor.ViewModel.Core.Interfaces;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace ValviDor.ViewModel.Core
{
	/// <summary>
	/// The keyboard shortcut editor: a tab for tools and one for commands, over working copies of
	/// the features. OK writes every feature's shortcuts through the writer; a preset file can be
	/// loaded (its shortcuts replace those of the features it names) and the shortcuts exported to
	/// a file.
	/// </summary>
	public class KeyboardShortcutMappingViewModel : WindowViewModel
	{
		private const string PRESET_EXTENSION = ".xml";

		private readonly List<ShortcutFeatureModel> _features;
		private readonly IKeyboardShortcutLoader _loader;
		private readonly IKeyboardShortcutWriter _writer;

		public KeyboardShortcutMappingViewModel(IEnumerable<ShortcutFeatureModel> pTools, IEnumerable<ShortcutFeatureModel> pCommands,
			IKeyboardShortcutLoader pLoader, IKeyboardShortcutWriter pWriter, IShortcutPermissions pPermissions)
		{
			List<ShortcutFeatureModel> tools = pTools.ToList();
			List<ShortcutFeatureModel> commands = pCommands.ToList();
			_features = tools.Concat(commands).ToList();
			_loader = pLoader;
			_writer = pWriter;

			Tools = new KeyboardShortcutGroupViewModel(tools, _features, pLoader, pPermissions);
			Commands = new KeyboardShortcutGroupViewModel(commands, _features, pLoader, pPermissions);

			OkCommand = new RelayCommand(pArgs => Save());
			CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
			LoadPresetCommand = new RelayCommand(pArgs => LoadPreset());
			ExportMenuItems = new List<CommandMenuItem>
			{
				new CommandMenuItem(Mirilix.Apple.Resources.Resources.StrExport, null, new[] { new CommandMenuItem(Resources.StrExportEllipsis, new RelayCommand(pArgs => Export())) })
			};
		}

		public KeyboardShortcutGroupViewModel Tools { get; private set; }

		public KeyboardShortcutGroupViewModel Commands { get; private set; }

		public ICommand OkCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		public ICommand LoadPresetCommand { get; private set; }

		public IList<CommandMenuItem> ExportMenuItems { get; private set; }

		/// <summary>
		/// Every shortcut with the key of the feature it runs.
		/// </summary>
		public KeyboardShortcutMapper CreateMapper()
		{
			return new KeyboardShortcutMapper(_features.SelectMany(f => f.Shortcuts.Select(s => new KeyValuePair<IKeyboardShortCut, string>(s, f.Key))));
		}

		/// <summary>
		/// Gives the features named in the map its shortcuts; the others keep theirs.
		/// </summary>
		public void ApplyShortcuts(Dictionary<string, List<IKeyboardShortCut>> pShortcuts)
		{
			if (pShortcuts == null)
			{
				return;
			}
			foreach (ShortcutFeatureModel feature in _features)
			{
				List<IKeyboardShortCut> shortcuts;
				if (!pShortcuts.TryGetValue(feature.Key, out shortcuts))
				{
					continue;
				}
				feature.Shortcuts.Clear();
				foreach (IKeyboardShortCut shortcut in shortcuts)
				{
					feature.Shortcuts.Add(shortcut);
				}
			}
		}

		private void Save()
		{
			_writer.SaveKeyboardShortcuts(CreateMapper());
			Close(BBDialogResult.OK);
		}

		private void LoadPreset()
		{
			var filters = new[] { new FileDialogFilter(Resources.StrXMLFiles, new[] { PRESET_EXTENSION }) };
			DialogService?.ShowOpenFile(null, null, filters, false, pResult =>
			{
				if (IsOk(pResult.Result) && pResult.Paths.Length > 0)
				{
					ApplyShortcuts(_loader.GetKeyboardShortcutsFromFile(pResult.Paths[0]));
				}
			});
		}

		private void Export()
		{
			var filters = new[] { new FileDialogFilter(Resources.StrXMLFiles, new[] { PRESET_EXTENSION }) };
			DialogService?.ShowSaveFile(null, null, filters, pResult =>
			{
				if (IsOk(pResult.Result) && !string.IsNullOrEmpty(pResult.Path))
				{
					_writer.SaveKeyboardShortcutsAs(pResult.Path, CreateMapper());
				}
			});
		}

		private static bool IsOk(BBDialogResult pResult)
		{
			return pResult == BBDialogResult.Ok || pResult == BBDialogResult.OK;
		}
	}
}
