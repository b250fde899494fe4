using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;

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
                        : LoadServers();
                    if (_serverManager.Active == null)
                    {
                        _serverManager.Active = FindOrAddActiveServer(_serverManager);
                    }
                }
                return _serverManager;
            }
        }

        /// <summary>
        /// The profile in pList for the server in use; while none is chosen, a blank profile,
        /// whose address the user gives when signing in.
        /// </summary>
        ServerConfig FindOrAddActiveServer(ServerList pList)
        {
            return FindOrAddServer(pList, ActiveServer ?? string.Empty);
        }

        /// <summary>
        /// The profile for pServer in pList; the blank profile is taken for it, else one is added.
        /// </summary>
        ServerConfig FindOrAddServer(ServerList pList, string pServer)
        {
            var server = pList.Servers.Find(s => s.ServerURL == pServer)
                ?? pList.Servers.Find(s => string.IsNullOrEmpty(s.ServerURL));
            if (server == null)
            {
                server = new ServerConfig();
                pList.Servers.Add(server);
            }
            server.ServerURL = pServer;
            return server;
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
                        dialogs.PresentManageServersDialog(CreateManageServersViewModel());
                        OnServerListUpdate?.Invoke(ServerManager);
                    }
                }, this));
            }
        }

        /// <summary>
        /// Opens the offline-access setup, where the PIN may be skipped, through the default
        /// dialog service; the PIN set up is kept for the account.
        /// </summary>
        public ICommand ShowOfflineAccessViewCommand
        {
            get
            {
                return _showOfflineAccessViewCommand ?? (_showOfflineAccessViewCommand = new RelayCommand(o =>
                {
                    var viewModel = new OfflineAccessViewModel(false);
                    viewModel.DialogService?.ShowModal(viewModel, e =>
                    {
                        if (e.Result == BBDialogResult.OK)
                        {
                            SetOfflinePin(viewModel.Pin);
                        }
                    });
                }, this));
            }
        }
    }
}
