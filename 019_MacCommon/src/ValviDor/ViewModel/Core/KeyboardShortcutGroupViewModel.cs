using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization.Properties;
using ValviDor.Model.Core.KeyboardShortcuts;
using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;

namespace ValviDor.ViewModel.Core
{
	/// <summary>
	/// One tab of the shortcut editor (tools or commands): its features in a tree by group,
	/// narrowed by the search text. Selecting a feature shows its shortcut; a shortcut typed for it
	/// can be added when the feature does not have it yet and it is neither fixed nor forbidden.
	/// When another feature (of any tab) has it, a warning names that feature and adding moves the
	/// shortcut over.
	/// </summary>
	public class KeyboardShortcutGroupViewModel : ViewModel, INotifyPropertyChanged
	{
		private readonly List<ShortcutFeatureModel> _features;
		private readonly IEnumerable<ShortcutFeatureModel> _allFeatures;
		private readonly IKeyboardShortcutLoader _loader;
		private readonly IShortcutPermissions _permissions;
		private ShortcutTreeNode _selectedNode;
		private IKeyboardShortCut _currentShortcut;
		private string _searchFilter;

		public KeyboardShortcutGroupViewModel(IEnumerable<ShortcutFeatureModel> pFeatures, IEnumerable<ShortcutFeatureModel> pAllFeatures,
			IKeyboardShortcutLoader pLoader, IShortcutPermissions pPermissions)
		{
			_features = pFeatures.ToList();
			_allFeatures = pAllFeatures;
			_loader = pLoader;
			_permissions = pPermissions;
			Groups = new ObservableCollection<ShortcutTreeNode>();
			RebuildGroups();

			AddShortcutCommand = new RelayCommand(pArgs => AddShortcut(), pArgs => CanAddShortcut);
			ResetToDefaultsCommand = new RelayCommand(pArgs => ResetToDefaults());
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised when the tree has been built anew (the search text changed).
		/// </summary>
		public event EventHandler GroupRebuild;

		/// <summary>
		/// Raised when the shortcut typed changes.
		/// </summary>
		public event EventHandler ShortCutChanged;

		/// <summary>
		/// Raised when the search text changes.
		/// </summary>
		public event EventHandler Changed;

		public ObservableCollection<ShortcutTreeNode> Groups { get; private set; }

		public ShortcutTreeNode SelectedNode
		{
			get { return _selectedNode; }
			set
			{
				if (_selectedNode == value)
				{
					return;
				}
				_selectedNode = value;
				Notify(nameof(SelectedNode));
				Notify(nameof(IsKeystrokeEnabled));
				CurrentShortcut = SelectedFeature?.Shortcuts.FirstOrDefault();
			}
		}

		public bool IsKeystrokeEnabled => SelectedFeature != null;

		public IKeyboardShortCut CurrentShortcut
		{
			get { return _currentShortcut; }
			set
			{
				if (Equals(_currentShortcut, value))
				{
					return;
				}
				_currentShortcut = value;
				ShortCutChanged?.Invoke(this, System.EventArgs.Empty);
				Notify(nameof(CurrentShortcut));
				NotifyAssignment();
			}
		}

		public string SearchFilter
		{
			get { return _searchFilter; }
			set
			{
				if (_searchFilter == value)
				{
					return;
				}
				_searchFilter = value;
				Changed?.Invoke(this, System.EventArgs.Empty);
				Notify(nameof(SearchFilter));
				RebuildGroups();
			}
		}

		/// <summary>
		/// The feature other than the selected one that has the shortcut typed, if any.
		/// </summary>
		public ShortcutFeatureModel AssignedFeature
		{
			get
			{
				if (_currentShortcut == null)
				{
					return null;
				}
				return _allFeatures.FirstOrDefault(f => f != SelectedFeature && f.Shortcuts.Any(s => s.Equals(_currentShortcut)));
			}
		}

		public bool IsCurrentlyAssignedWarning => AssignedFeature != null;

		public string CurrentlyAssignedText => AssignedFeature == null ? string.Empty : Resources.StrCurrentlyAssignedToColon + " " + AssignedFeature.Name;

		public string SelectReassignText => AssignedFeature == null ? string.Empty : Resources.StrSelectReassignToMoveShortcut;

		public string AddButtonText => AssignedFeature == null ? Resources.StrAdd : Resources.StrReassign;

		/// <summary>
		/// True while a shortcut typed for the selected feature can be added to it: that is, while
		/// there is an unsaved change.
		/// </summary>
		public bool CanAddShortcut
		{
			get
			{
				ShortcutFeatureModel feature = SelectedFeature;
				return feature != null && _currentShortcut != null
					&& !feature.Shortcuts.Any(s => s.Equals(_currentShortcut))
					&& !_permissions.IsShortcutFixed(_currentShortcut)
					&& !_permissions.IsShortcutForbidden(_currentShortcut);
			}
		}

		public ICommand AddShortcutCommand { get; private set; }

		public ICommand ResetToDefaultsCommand { get; private set; }

		/// <summary>
		/// Adds the shortcut typed when asked to, or else goes back to the feature's own.
		/// </summary>
		public void HandleUnsavedChanges(bool pApply)
		{
			if (pApply)
			{
				AddShortcut();
			}
			else
			{
				CurrentShortcut = SelectedFeature?.Shortcuts.FirstOrDefault();
			}
		}

		private ShortcutFeatureModel SelectedFeature => _selectedNode?.Feature;

		private void AddShortcut()
		{
			if (!CanAddShortcut)
			{
				return;
			}
			AssignedFeature?.Shortcuts.Remove(AssignedFeature.Shortcuts.First(s => s.Equals(_currentShortcut)));
			SelectedFeature.Shortcuts.Insert(0, _currentShortcut);
			NotifyAssignment();
		}

		/// <summary>
		/// Gives the features of this tab their shipped shortcuts again.
		/// </summary>
		private void ResetToDefaults()
		{
			Dictionary<string, List<IKeyboardShortCut>> defaults = _loader.GetKeyboardShortcutDefaults() ?? new Dictionary<string, List<IKeyboardShortCut>>();
			foreach (ShortcutFeatureModel feature in _features)
			{
				feature.Shortcuts.Clear();
				List<IKeyboardShortCut> shortcuts;
				if (defaults.TryGetValue(feature.Key, out shortcuts))
				{
					foreach (IKeyboardShortCut shortcut in shortcuts)
					{
						feature.Shortcuts.Add(shortcut);
					}
				}
			}
			CurrentShortcut = SelectedFeature?.Shortcuts.FirstOrDefault();
			NotifyAssignment();
		}

		private void RebuildGroups()
		{
			Groups.Clear();
			foreach (IGrouping<string, ShortcutFeatureModel> group in _features.Where(Matches).GroupBy(f => f.Group))
			{
				var node = new ShortcutTreeNode(group.Key);
				foreach (ShortcutFeatureModel feature in group)
				{
					node.Children.Add(new ShortcutTreeNode(feature));
				}
				Groups.Add(node);
			}
			GroupRebuild?.Invoke(this, System.EventArgs.Empty);
		}

		private bool Matches(ShortcutFeatureModel pFeature)
		{
			return string.IsNullOrWhiteSpace(_searchFilter)
				|| (pFeature.Name ?? string.Empty).IndexOf(_searchFilter.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
		}

		private void NotifyAssignment()
		{
			Notify(nameof(IsCurrentlyAssignedWarning));
			Notify(nameof(CurrentlyAssignedText));
			Notify(nameof(SelectReassignText));
			Notify(nameof(AddButtonText));
			Notify(nameof(CanAddShortcut));
		}

		private void Notify(string pPropertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
		}
	}
}
