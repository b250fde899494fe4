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
        /// The known server profiles and the one in use.
        /// </summary>
        public ServerList ServerManager
        {
            get { return _serverManager ?? (_serverManager = new ServerList()); }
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
                    var dialogs = Descriptor?.DialogService as global::Mac.Common.StudioDialogService;
                    dialogs?.PresentManageServersDialog(new StudioManageServersViewModel(ServerManager));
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
