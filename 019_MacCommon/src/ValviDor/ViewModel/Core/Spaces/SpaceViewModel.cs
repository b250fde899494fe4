using System.Collections.ObjectModel;
using System.ComponentModel;
using Mirilix.PDF.Spaces;

namespace ValviDor.ViewModel.Core.Spaces
{
    /// <summary>
    /// A space (a named region of a page) in the spaces outline. Its title is the space's own: a
    /// new title is written to the space.
    /// </summary>
    public class SpaceViewModel : ISpaceTreeNode
    {
        private readonly Space _space;

        public SpaceViewModel(Space pSpace)
        {
            _space = pSpace;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _space.Title; }
            set
            {
                if (_space.Title == value) { return; }
                _space.Title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        /// <summary>
        /// A space has no rows below it.
        /// </summary>
        public ObservableCollection<ISpaceTreeNode> Children
        {
            get { return null; }
        }
    }
}
