using System.Collections.ObjectModel;
using System.ComponentModel;
using Mirilix.PDF;
using ValviDor.Model.Core;

namespace ValviDor.ViewModel.Core.Spaces
{
    /// <summary>
    /// Follows the application's active document and lists its pages with their spaces. When
    /// another document becomes active the tree is built anew and the selection is cleared.
    /// </summary>
    public class SpacesViewModel : ViewModel, ISpacesViewModel
    {
        private readonly RevuContextModel _contextModel;
        private ObservableCollection<ISpaceTreeNode> _pages;
        private ISpaceTreeNode _selectedSpaceNode;

        public SpacesViewModel(RevuContextModel pContextModel)
        {
            _contextModel = pContextModel;
            _contextModel.PropertyChanged += OnContextChanged;
            _pages = BuildPages(_contextModel.ActiveDocument);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<ISpaceTreeNode> Pages
        {
            get { return _pages; }
            private set
            {
                _pages = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Pages)));
            }
        }

        public ISpaceTreeNode SelectedSpaceNode
        {
            get { return _selectedSpaceNode; }
            set
            {
                if (_selectedSpaceNode == value) { return; }
                _selectedSpaceNode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedSpaceNode)));
            }
        }

        private void OnContextChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(RevuContextModel.ActiveDocument)) { return; }
            SelectedSpaceNode = null;
            Pages = BuildPages(_contextModel.ActiveDocument);
        }

        /// <summary>
        /// One node per page of the document, in page order; none without a document.
        /// </summary>
        private static ObservableCollection<ISpaceTreeNode> BuildPages(Document pDocument)
        {
            var pages = new ObservableCollection<ISpaceTreeNode>();
            if (pDocument == null) { return pages; }
            foreach (Page page in pDocument.DocCatalog.Pages)
            {
                pages.Add(new SpacePageViewModel(page));
            }
            return pages;
        }
    }
}
