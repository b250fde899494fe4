using System.Windows.Input;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The servers Studio may use, and the dialogs the preferences and the Studio panel open from
    /// the shared view model.
    /// </summary>
    public partial class StudioViewModel
    {
        ServerList _serverManager;
        ICommand _showManageServersViewCommand;
        ICommand _showOfflineAccessViewCommand;

        /// <summary>
        /// The known server profiles and the one in use: the application's allowed servers when it
        /// names some, otherwise the server in use alone.
        /// </summary>
        public ServerList ServerManager
        {
            get
            {
                if (_serverManager == null)
                {
                    var provider = Descriptor?.ServerProvider;
                    _serverManager = provider != null && provider.HasWhiteList && provider.WhiteList != null
                        ? provider.WhiteList
                        : new ServerList();
                    if (_serverManager.Active == null)
                    {
                        _serverManager.Active = FindOrAddActiveServer(_serverManager);
                    }
                }
                return _serverManager;
            }
        }

        /// <summary>
        /// The profile in pList for the server in use; one is added to the list when it has none.
        /// </summary>
        ServerConfig FindOrAddActiveServer(ServerList pList)
        {
            var active = pList.Servers.Find(s => s.ServerURL == ActiveServer);
            if (active == null)
            {
                active = new ServerConfig { ServerURL = ActiveServer };
                pList.Servers.Add(active);
            }
            return active;
        }

        /// <summary>
        /// Opens the manage-servers dialog on the server list, through the application's Studio
        /// dialogs; does nothing while the application gives none.
        /// </summary>
        public ICommand ShowManageServersViewCommand
        {
            get
            {
                return _showManageServersViewCommand ?? (_showManageServersViewCommand = new RelayCommand(o =>
                {
                    var dialogs = Dialogs;
                    if (dialogs != null)
                    {
                        dialogs.PresentManageServersDialog(new StudioManageServersViewModel(ServerManager));
                        OnServerListUpdate?.Invoke(ServerManager);
                    }
                }, this));
            }
        }

        /// <summary>
        /// Opens the offline-access setup, where the PIN may be skipped, through the default
        /// dialog service.
        /// </summary>
        public ICommand ShowOfflineAccessViewCommand
        {
            get
            {
                return _showOfflineAccessViewCommand ?? (_showOfflineAccessViewCommand = new RelayCommand(o =>
                {
                    var viewModel = new OfflineAccessViewModel(false);
                    viewModel.DialogService?.ShowModal(viewModel);
                }, this));
            }
        }
    }
}
