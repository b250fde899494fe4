using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The Permissions page: session or project rights of each user and group.
    /// </summary>
    public class SessionSettingsUserPermissionsViewModel : ASessionSettingsPermissionsViewModel<RESTPermissionSetting>
    {
    }
}
