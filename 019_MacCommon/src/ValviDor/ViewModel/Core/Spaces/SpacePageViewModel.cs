using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Mirilix.PDF;

namespace ValviDor.ViewModel.Core.Spaces
{
    /// <summary>
    /// A page in the spaces outline, titled with its page label, with one child per space on it.
    /// </summary>
    public class SpacePageViewModel : ISpaceTreeNode
    {
        public SpacePageViewModel(Page pPage)
        {
            Title = pPage.PageLabel(false);
            Children = new ObservableCollection<ISpaceTreeNode>(pPage.Spaces.Select(s => (ISpaceTreeNode)new SpaceViewModel(s)));
        }

#pragma warning disable 67 // a page's title does not change while it is shown
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67

        public string Title { get; private set; }

        public ObservableCollection<ISpaceTreeNode> Children { get; private set; }
    }
}
