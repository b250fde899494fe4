using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mac.Common.Utility;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Eventing;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using ValviDor.ViewModel.Studio;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A folder of the open project's file tree as a dashboard's documents tab shows it. A folder not listed yet is
    /// fetched from the server when its content is first asked for, as expanding it in the tree does; a file opens
    /// in a document tab through the project's open command, a folder is entered through the enter command given.
    /// </summary>
    public class ProjectDirectoryViewModel : IDirectoryViewModel
    {
        private readonly ProjectFolderNode _node;
        private readonly ICommand _enterCommand;
        private AsyncResult<IEnumerable<IStudioItemViewModel>> _items;
        private AsyncResult<IEnumerable<IStudioItemViewModel>> _directories;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectDirectoryViewModel(string pName, ProjectFolderNode pNode, ICommand pEnterCommand)
        {
            Name = pName;
            _node = pNode;
            _enterCommand = pEnterCommand;
            OpenCommand = new RelayCommand<object>(x => pEnterCommand.Execute(this));
        }

        public string Name { get; }

        /// <summary>
        /// The folder's row in the project's file tree.
        /// </summary>
        public ProjectFolderNode Node => _node;

        public GenericIconResult Icon => null;

        /// <summary>
        /// Enters the folder (its tile double-clicked).
        /// </summary>
        public ICommand OpenCommand { get; }

        public AsyncResult<IEnumerable<IStudioItemViewModel>> Items => _items ?? (_items = new AsyncResult<IEnumerable<IStudioItemViewModel>>(Load()));

        public AsyncResult<IEnumerable<IStudioItemViewModel>> Directories => _directories ?? (_directories = new AsyncResult<IEnumerable<IStudioItemViewModel>>(LoadDirectories()));

        /// <summary>
        /// Forgets the folder's content, its row of the file tree listed again: it is asked for afresh, the
        /// dashboard's tree told.
        /// </summary>
        public void Relisted()
        {
            _items = null;
            _directories = null;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Directories)));
        }

        private async Task<IEnumerable<IStudioItemViewModel>> Load()
        {
            if (_node.HasDummyChild)
            {
                await _node.ProjectFolder.GetContents(false);
                await _node.UpdateContents();
            }
            var project = _node.ProjectViewModel;
            return _node.ChildFolders.Select(f => (IStudioItemViewModel)new ProjectDirectoryViewModel(f.ProjectFolder.Info.Name, f, _enterCommand))
                .Concat(_node.ChildFiles.Select(f => new ExplorerItemViewModel(f.ProjectFile.Name, null, new RelayCommand<object>(x => project.OpenProjectFileCommand.Execute(f)))))
                .ToList();
        }

        private async Task<IEnumerable<IStudioItemViewModel>> LoadDirectories()
        {
            return (await Items.Task).OfType<IDirectoryViewModel>().ToList();
        }
    }
}
