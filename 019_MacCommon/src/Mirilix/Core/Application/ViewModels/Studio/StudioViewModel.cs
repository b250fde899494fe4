using Mirilix.Core.Application.ViewModel;
using Mirilix.Studio.Client.SDK;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Root of the Studio state. Its session view model exists from the start, so the application
    /// can attach to it before any session is joined.
    /// </summary>
    public class StudioViewModel : BaseViewModel
    {
        string _activeServer;

        public StudioViewModel()
        {
            SessionViewModel = new StudioSessionViewModel();
        }

        public StudioSessionViewModel SessionViewModel { get; private set; }

        /// <summary>
        /// The open project; null while no project is open.
        /// </summary>
        public StudioProjectViewModel ProjectViewModel { get; set; }

        /// <summary>
        /// The signed-in user; null while signed out.
        /// </summary>
        public StudioUser StudioUser { get; set; }

        /// <summary>
        /// The host name of the server in use; links to another host offer to switch to it.
        /// </summary>
        public string ActiveServer
        {
            get
            {
                return _activeServer;
            }
            private set
            {
                _activeServer = value;
                NotifyPropertyChanged("ActiveServer");
            }
        }

        /// <summary>
        /// Makes the given server the one in use, without signing in to it.
        /// </summary>
        public void SetActive(string pServer)
        {
            ActiveServer = pServer;
        }
    }
}
