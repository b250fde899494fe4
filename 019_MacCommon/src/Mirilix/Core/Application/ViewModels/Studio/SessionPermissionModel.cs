/*
 * Pairs a session permission with its setting and exposes both as integers through
 * IPermissionModel, the same shape as project rights.
 */
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A session right of the selected user or group, with its setting.
    /// </summary>
    public class SessionPermissionModel : IPermissionModel
    {
        public SessionPermissionModel(SessionPermission pPermission, RESTPermissionSetting pSetting)
        {
            Permission = pPermission;
            Setting = pSetting;
        }

        public SessionPermission Permission { get; private set; }

        public RESTPermissionSetting Setting { get; private set; }

        public int Type
        {
            // Read from the permission's own Type, so this getter needs Permission to be non-null.
            get { return (int)Permission.Type; }
        }

        public int Allow
        {
            get { return (int)Setting; }
        }
    }
}
