using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ValviDor.ViewModel.Core.Spaces
{
    /// <summary>
    /// One row of the spaces outline: a page, or a space on it. Children is null for a leaf.
    /// </summary>
    public interface ISpaceTreeNode : INotifyPropertyChanged
    {
        string Title { get; }

        ObservableCollection<ISpaceTreeNode> Children { get; }
    }
}
