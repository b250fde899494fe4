using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// State of the server-profiles dialog: the profiles, the one selected in the table and the
    /// commands to add, edit, remove and save them.
    /// </summary>
    public class StudioManageServersViewModel : AStudioDialogViewModel
    {
        ServerList _serverManager;
        ServerConfig _selectedServer;

        public StudioManageServersViewModel(ServerList pServerManager)
        {
            _serverManager = pServerManager;
        }

        /// <summary>
        /// The profiles shown; setting a new list reloads the dialog's table.
        /// </summary>
        public ServerList ServerManager
        {
            get { return _serverManager; }
            set
            {
                _serverManager = value;
                NotifyPropertyChanged("ServerManager");
            }
        }

        public ServerConfig SelectedServer
        {
            get { return _selectedServer; }
            set { SetValue(ref _selectedServer, value); }
        }

        public ICommand LaunchAddServerCommand { get; set; }

        public ICommand LaunchEditServerCommand { get; set; }

        public ICommand RemoveServerCommand { get; set; }

        public ICommand SaveCommand { get; set; }
    }
}
