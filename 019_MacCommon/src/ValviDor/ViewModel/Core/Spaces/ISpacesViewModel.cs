using System.Collections.ObjectModel;
using System.ComponentModel;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Spaces
{
    /// <summary>
    /// The spaces of the active document, as a tree of its pages (Pages) with their spaces below
    /// them, and the node selected in it.
    /// </summary>
    public interface ISpacesViewModel : IViewModel, INotifyPropertyChanged
    {
        ObservableCollection<ISpaceTreeNode> Pages { get; }

        ISpaceTreeNode SelectedSpaceNode { get; set; }
    }
}
