using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// State of the session the user is in. The application redraws the document views when
    /// MyPermissions changes, because the rights decide what may be marked up.
    /// </summary>
    public class StudioSessionViewModel : BaseViewModel
    {
        IReadOnlyCollection<SessionPermissionType> _myPermissions;

        /// <summary>
        /// The rights the session gives the signed-in user; null while the user is in no session.
        /// </summary>
        public IReadOnlyCollection<SessionPermissionType> MyPermissions
        {
            get
            {
                return _myPermissions;
            }
            set
            {
                _myPermissions = value;
                NotifyPropertyChanged("MyPermissions");
            }
        }
    }
}
