using Mirilix.Core.Application.ViewModel;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// One Studio server as the Studio tab lists it: its address, its icon, and whether it is the
    /// server in use.
    /// </summary>
    public class ServerConfigViewModel : BaseViewModel
    {
        private bool _isActiveServer;

        public ServerConfigViewModel(string pServerUrl, string pImage)
        {
            ServerUrl = pServerUrl;
            Image = pImage;
        }

        public string ServerUrl { get; private set; }

        /// <summary>
        /// The themed icon path of the server.
        /// </summary>
        public string Image { get; private set; }

        public bool IsActiveServer
        {
            get { return _isActiveServer; }
            set
            {
                if (_isActiveServer != value)
                {
                    _isActiveServer = value;
                    NotifyPropertyChanged(nameof(IsActiveServer));
                }
            }
        }
    }
}
