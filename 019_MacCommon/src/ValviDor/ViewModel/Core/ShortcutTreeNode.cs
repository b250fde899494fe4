using System.Collections.ObjectModel;
using System.ComponentModel;
using ValviDor.Model.Core.KeyboardShortcuts;

namespace ValviDor.ViewModel.Core
{
	/// <summary>
	/// A row of the shortcut editor's tree: a group, with its features as children, or a feature,
	/// which has no children. A node does not change once made.
	/// </summary>
	public class ShortcutTreeNode : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

		public ShortcutTreeNode(string pGroup)
		{
			Display = pGroup;
			Children = new ObservableCollection<ShortcutTreeNode>();
		}

		public ShortcutTreeNode(ShortcutFeatureModel pFeature)
		{
			Display = pFeature.Name;
			Feature = pFeature;
		}

		public string Display { get; private set; }

		public ShortcutFeatureModel Feature { get; private set; }

		public bool IsFeature => Feature != null;

		/// <summary>
		/// The features of a group; null for a feature.
		/// </summary>
		public ObservableCollection<ShortcutTreeNode> Children { get; private set; }
	}
}
